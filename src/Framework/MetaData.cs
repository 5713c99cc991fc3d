namespace Sage.STO.WebServices.Framework
{
    /// <summary>
    /// Caches the company and person metadata that the ERP sends when a session opens.
    /// </summary>
    public static class MetaData
    {
        private static string _companyAndPersonMetaData;

        /// <summary>
        /// The MetaData element of the ERP's last reply, as XML text.
        /// </summary>
        public static string CompanyAndPersonMetaData
        {
            get { return _companyAndPersonMetaData; }
            set { _companyAndPersonMetaData = value; }
        }
    }
}
