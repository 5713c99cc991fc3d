using System.Configuration;

namespace Sage.STO.WebServices.Framework
{
    /// <summary>
    /// Reads the service's settings from the appSettings of web.config.
    /// </summary>
    public static class ConfigurationService
    {
        /// <summary>
        /// The appSettings value under the key, or null where web.config has none.
        /// </summary>
        public static string GetString(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }
    }
}
