using System;
using System.Collections.Generic;

namespace Sage.STO.WebServices.Framework
{
    /// <summary>
    /// The ERP's changes since a token, and whether they are all there is.
    /// </summary>
    public class ERPDataList
    {
        #region Private Member Variables

        private List<ERPData> _dataList = new List<ERPData>();
        private bool _atEnd;

        #endregion

        #region Public Properties

        public List<ERPData> DataList
        {
            get { return _dataList; }
            set { _dataList = value; }
        }

        public bool AtEnd
        {
            get { return _atEnd; }
            set { _atEnd = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Puts the changes into token order. A token is a list of comma-separated numbers, which
        /// are compared as numbers one by one, so "0,10" comes after "0,9".
        /// </summary>
        public void Sort()
        {
            Logger.Debug("ERPDataList.Sort()");
            DataList.Sort(delegate(ERPData first, ERPData second) { return CompareTokens(first.Token, second.Token); });
            Logger.Debug("Completed: ERPDataList.Sort()");
        }

        #endregion

        #region Private Methods

        private static int CompareTokens(string first, string second)
        {
            string[] firstParts = first.Split(',');
            string[] secondParts = second.Split(',');

            for (int i = 0; i < Math.Min(firstParts.Length, secondParts.Length); i++)
            {
                int result = Int64.Parse(firstParts[i]).CompareTo(Int64.Parse(secondParts[i]));
                if (result != 0)
                {
                    return result;
                }
            }

            return firstParts.Length.CompareTo(secondParts.Length);
        }

        #endregion
    }
}
