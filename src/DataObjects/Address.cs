namespace Sage.STO.WebServices.DataObjects
{
    /// <summary>
    /// The ERP's field names of an address.
    /// </summary>
    public static class Address
    {
        /// <summary>
        /// The CRM's element for an address's state (region).
        /// </summary>
        public const string FIELD_STATE = "state";

        public const string CHANGE_ADDRESS1 = "Address1";
        public const string CHANGE_ADDRESS2 = "Address2";
        public const string CHANGE_ADDRESS3 = "Address3";
        public const string CHANGE_ADDRESS4 = "Address4";
        public const string CHANGE_ADDRESSCITY = "City";
        public const string CHANGE_ADDRESSSTATE = "State";
        public const string CHANGE_ADDRESSCOUNTRY = "Country";
        public const string CHANGE_ADDRESSPOSTCODE = "PostCode";
    }
}
