using System.Collections.Generic;

namespace Sage.STO.WebServices.DataObjects
{
    /// <summary>
    /// One record of a change request: its fields by ERP name; a nested element's value is a
    /// List&lt;DataChange&gt;.
    /// </summary>
    public class DataChange
    {
        #region Private Member Variables

        private string _name;
        private ERPTransactionActionEnum _action;
        private Dictionary<string, object> _changeList = new Dictionary<string, object>();

        #endregion

        #region Constructors

        public DataChange(string name, ERPTransactionActionEnum action)
        {
            _name = name;
            _action = action;
        }

        #endregion

        #region Public Properties

        public string Name
        {
            get { return _name; }
        }

        public ERPTransactionActionEnum Action
        {
            get { return _action; }
        }

        public Dictionary<string, object> ChangeList
        {
            get { return _changeList; }
        }

        #endregion
    }
}
