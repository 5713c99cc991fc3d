/*
 * Turns a user name, password, company name and fetch-complete value into one XML string with a
 * LibraryInformation root and one child per value, always all four and in that order. AppendValue
 * creates each child through the root's own document, so the child can be appended to that root.
 */
using System;
using System.Xml;

namespace Sage.STO.WebServices.Framework
{
    /// <summary>
    /// Builds the sign-in block that is sent with every message to the ERP.
    /// </summary>
    public static class LibraryInformation
    {
        #region Constants

        public const string FIELD_LIBRARYINFORMATION = "LibraryInformation";
        public const string FIELD_USERNAME = "UserName";
        public const string FIELD_PASSWORD = "Password";
        public const string FIELD_COMPANYNAME = "CompanyName";
        public const string FIELD_FETCHCOMPLETE = "FetchComplete";

        #endregion

        /// <summary>
        /// The four values as a small XML document, for example
        /// &lt;LibraryInformation&gt;&lt;UserName&gt;jo&lt;/UserName&gt;...&lt;/LibraryInformation&gt;.
        /// </summary>
        public static string GetLibraryInformation(string userName, string password, string companyName, string fetchComplete)
        {
            // The password is left out of the logged arguments, unlike the other three values.
            Logger.Debug(String.Format("LibraryInformation.GetLibraryInformation({0}, {1}, {2})", userName, companyName, fetchComplete));

            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement(FIELD_LIBRARYINFORMATION);
            document.AppendChild(root);

            AppendValue(root, FIELD_USERNAME, userName);
            AppendValue(root, FIELD_PASSWORD, password);
            AppendValue(root, FIELD_COMPANYNAME, companyName);
            AppendValue(root, FIELD_FETCHCOMPLETE, fetchComplete);

            Logger.Debug("Completed: LibraryInformation.GetLibraryInformation");
            // No declaration is added to the document, so the text starts at the root element.
            return document.OuterXml;
        }

        private static void AppendValue(XmlElement parent, string name, string value)
        {
            XmlElement child = parent.OwnerDocument.CreateElement(name);
            // A null value still gives its element, only with no text; setting InnerText escapes
            // characters such as & and <, so any value keeps the XML well-formed.
            child.InnerText = value ?? String.Empty;
            parent.AppendChild(child);
        }
    }
}
