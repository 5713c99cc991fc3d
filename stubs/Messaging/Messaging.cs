// Stand-in for the ERP's messaging layer, which can't be had here: SendMessage plays the ERP's
// side. It signs in with the block that LibraryInformation built (CompanyStore's rule: an empty
// user name or company name is refused) and answers the one message the service sends.
using System;
using System.Xml;
using Sage.STO.WebServices.BusinessLogic;
using Sage.STO.WebServices.DataObjects;
using Sage.STO.WebServices.Framework;

namespace Sage.Messaging
{
    public static class Messaging
    {
        #region Constants

        private const string MESSAGE_METADATA = "GetCompanyAndPersonAlphaMetaData";

        private static readonly string[] COMPANY_TEXT_FIELDS =
        {
            Companies.CHANGE_ACCOUNTNAME, Companies.CHANGE_ACCOUNTTYPE, Companies.CHANGE_CURRENCY, Companies.CHANGE_WEBSITE, "EmailAddress"
        };

        private static readonly string[] PERSON_TEXT_FIELDS =
        {
            "Salutation", "FirstName", "MiddleName", "LastName", "Suffix", "Gender", "Title", "TitleCode",
            "Department", "Status", "Source", "Territory", "Type", "WebSite", "EmailAddress"
        };

        #endregion

        /// <summary>
        /// Sends the message to the ERP and answers its responses: a success holding the ERP's
        /// reply, or an error where sign-in is refused or the message is unknown.
        /// </summary>
        public static IMessageResponse[] SendMessage(string messageName, string libraryInformation, string payload)
        {
            Logger.Debug("Messaging.SendMessage(" + messageName + ")");
            try
            {
                XmlDocument signIn = new XmlDocument();
                signIn.LoadXml(libraryInformation);
                XmlElement root = signIn.DocumentElement;
                CompanyStore store = CompanyStore.SignIn(root[LibraryInformation.FIELD_USERNAME].InnerText,
                                                         root[LibraryInformation.FIELD_COMPANYNAME].InnerText);

                if (messageName != MESSAGE_METADATA)
                {
                    throw new NotSupportedException("Unknown message: " + messageName);
                }

                XmlDocument reply = new XmlDocument();
                XmlElement metaData = reply.CreateElement("MetaData");
                reply.AppendChild(reply.CreateElement(messageName + "Response")).AppendChild(metaData);
                metaData.SetAttribute("Company", store.CompanyName);
                AppendFields(metaData, "Company", COMPANY_TEXT_FIELDS);
                AppendFields(metaData, "Person", PERSON_TEXT_FIELDS);

                Logger.Debug("Completed: Messaging.SendMessage(" + messageName + ")");
                return new IMessageResponse[] { new MessageResponse(reply.OuterXml, null) };
            }
            catch (Exception ex)
            {
                Logger.Error("Messaging.SendMessage(" + messageName + ") failed", ex);
                return new IMessageResponse[] { new MessageResponse(null, ex) };
            }
        }

        private static void AppendFields(XmlElement metaData, string entityName, string[] fields)
        {
            XmlElement entity = metaData.OwnerDocument.CreateElement(entityName);
            foreach (string field in fields)
            {
                entity.AppendChild(metaData.OwnerDocument.CreateElement("Field")).InnerText = field;
            }
            metaData.AppendChild(entity);
        }
    }
}
