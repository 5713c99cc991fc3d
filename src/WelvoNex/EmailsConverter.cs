using System;
using System.Collections;
using System.Xml;
using Sage.STO.WebServices.Framework;

namespace WelvoNex
{
    /// <summary>
    /// The converter class for an Emails entity.
    /// </summary>
    public class EmailsConverter : CRMConverter
    {
        /// <summary>
        /// The name of the CRM entity (Contact, Account, Opportunity, etc.)
        /// </summary>
        public const string CRMENTITYNAME = "emails";
        protected override string CrmEntityName
        {
            get { return CRMENTITYNAME; }
        }

        protected override void ConvertChangeLogCreated(ERPData erpData, XmlDocument document, XmlElement element)
        {
            // Emitting a change record for this entity throws, so it cannot appear in change logs.
            throw new Exception("The method or operation is not implemented.");
        }

        protected override DictionaryEntry? GetTransactionRequestEntry(string name, string value)
        {
            // Returning null means any text fields directly under emails are ignored.
            return null;
        }
    }
}
