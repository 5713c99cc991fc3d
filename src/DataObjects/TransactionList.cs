using System.Collections.Generic;

namespace Sage.STO.WebServices.DataObjects
{
    /// <summary>
    /// The change requests of one ExecuteTransactions call, in the order the CRM sent them.
    /// </summary>
    public class TransactionList
    {
        private List<DataChange> _transactionsList = new List<DataChange>();

        public List<DataChange> TransactionsList
        {
            get { return _transactionsList; }
        }
    }
}
