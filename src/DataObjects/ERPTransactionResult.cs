/*
 * Collects the ERP's outcome for one record of a change request: the names and ids that tie it to
 * the CRM and the ERP, a message, the action and a status, all settable in any order. Nested
 * records hang beneath as a tree of further results, added one by one and read back as an array.
 */
using System.Collections.Generic;

namespace Sage.STO.WebServices.DataObjects
{
    /// <summary>
    /// The ERP's answer for one record of a change request, with the records nested in it as
    /// sub-results.
    /// </summary>
    public class ERPTransactionResult
    {
        #region Private Member Variables

        private string _name;
        private string _erpID;
        private string _foreignID;
        private string _message;
        private TransactionAction _action;
        private TransactionStatus _status;
        /// <summary>
        /// Created empty with every result, so HasSubResults is false and GetSubResults gives an
        /// empty array until AddSubResult is called.
        /// </summary>
        private List<ERPTransactionResult> _subResults = new List<ERPTransactionResult>();

        #endregion

        #region Public Properties

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string ERPID
        {
            get { return _erpID; }
            set { _erpID = value; }
        }

        public string ForeignID
        {
            get { return _foreignID; }
            set { _foreignID = value; }
        }

        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        public TransactionAction Action
        {
            get { return _action; }
            set { _action = value; }
        }

        public TransactionStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }

        public bool HasSubResults
        {
            get { return _subResults.Count > 0; }
        }

        #endregion

        #region Public Methods

        public void AddSubResult(ERPTransactionResult subResult)
        {
            _subResults.Add(subResult);
        }

        public ERPTransactionResult[] GetSubResults()
        {
            // ToArray builds a new array on each call, so a caller can reorder or overwrite it
            // without changing this list; the results inside are the same objects.
            return _subResults.ToArray();
        }

        #endregion
    }
}
