namespace Sage.STO.WebServices.Resources
{
    /// <summary>
    /// The service's messages, and the names it shares with the CRM.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// The business email type that the CRM knows.
        /// </summary>
        public const string EmailTypeBusiness = "Business";

        public const string GetSynchSchemaReadFailure = "{0}: the sync schema could not be read from the resources.";
        public const string SchemaExtensionLoadError = "The schema extensions could not be loaded: {0}";
        public const string GetSynchSchemaFailed = "The sync schema could not be built: {0}";
        public const string GetConfigurationFailed = "GetConfiguration failed: {0}";
        public const string GetCustomisationsFailed = "GetCustomisations failed: {0}";
        public const string CreateChildElementError = "A child element could not be created: {0}";
        public const string PersonNameNull = "The person's name is empty.";
        public const string ConvertPersonError = "The person could not be converted: {0}";
    }
}
