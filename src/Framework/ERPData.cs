using System.Collections.Generic;

namespace Sage.STO.WebServices.Framework
{
    /// <summary>
    /// One ERP record or change: its fields by name, a nested collection as a List&lt;ERPData&gt;.
    /// </summary>
    public class ERPData
    {
        /// <summary>
        /// The key under which a deleted record carries its ERP key.
        /// </summary>
        public const string FOREIGN_ID = "ForeignKey";

        #region Private Member Variables

        private Dictionary<string, object> _dataList = new Dictionary<string, object>();
        private ERPChangeTypeEnum _changeType;
        private string _token;

        #endregion

        #region Public Properties

        public Dictionary<string, object> DataList
        {
            get { return _dataList; }
            set { _dataList = value; }
        }

        public ERPChangeTypeEnum ChangeType
        {
            get { return _changeType; }
            set { _changeType = value; }
        }

        public string Token
        {
            get { return _token; }
            set { _token = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The value under the key, or null where the key is absent.
        /// </summary>
        public object GetObject(string key)
        {
            return Utilities.GetNamedValue(key, DataList);
        }

        /// <summary>
        /// The value under the key as text, or null where the key is absent.
        /// </summary>
        public string GetString(string key)
        {
            object value = GetObject(key);
            return value == null ? null : value.ToString();
        }

        #endregion
    }
}
