namespace Sage.STO.WebServices.DataObjects
{
    /// <summary>
    /// The ERP's field names of an account (a company).
    /// </summary>
    public static class Companies
    {
        public const string CHANGE_ACCOUNTNAME = "AccountName";
        public const string CHANGE_ACCOUNTTYPE = "AccountType";
        public const string CHANGE_CURRENCY = "Currency";
        public const string CHANGE_WEBSITE = "WebSite";
    }
}
