namespace Sage.STO.WebServices.Framework
{
    /// <summary>
    /// The key names that every ERP record and change request uses.
    /// </summary>
    public static class SageStoDataWrapper
    {
        /// <summary>
        /// The record's key in the ERP.
        /// </summary>
        public const string CHANGE_PRIMARYKEY = "Key";

        /// <summary>
        /// The ERP key that a change request names (the CRM's id attribute).
        /// </summary>
        public const string CHANGES_LOCALID = "LocalID";

        /// <summary>
        /// The CRM's own id of the record (the crmid attribute).
        /// </summary>
        public const string CHANGES_FOREIGNID = "ForeignID";
    }
}
