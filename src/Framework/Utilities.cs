using System;
using System.Collections.Generic;

namespace Sage.STO.WebServices.Framework
{
    /// <summary>
    /// Reads named values out of an ERP record's fields.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// The value under the name, or null where the name is absent.
        /// </summary>
        public static object GetNamedValue(string name, Dictionary<string, object> dictionary)
        {
            object value;
            return dictionary.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>
        /// The value under the name as a bool, from a bool or from the text "true" or "false";
        /// the default where the name is absent.
        /// </summary>
        public static bool GetNamedValue(string name, Dictionary<string, object> dictionary, bool defaultValue)
        {
            object value = GetNamedValue(name, dictionary);
            return value == null ? defaultValue : Convert.ToBoolean(value);
        }
    }
}
