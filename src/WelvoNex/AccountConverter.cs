/*
 * Turns an ERP account record, a DataList of named values that can hold nested lists of ERPData,
 * into CRM XML inside a given account element, and maps incoming CRM field names back to ERP
 * change keys. ConvertChangeLogCreated appends, in order, an emails block with one business email,
 * a phones block, the id attribute with an intforeignid child, currency, name and type children,
 * then an addresses block filled by AddressConverter and a people block filled by PersonConverter.
 * Every nested email and phone it writes is marked with the Created state. Any exception is logged
 * and rethrown wrapped in a new Exception. GetTransactionRequestEntry maps four CRM field names to
 * ERP keys and gives null for every other name.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

using Sage.STO.WebServices.Framework;
using Sage.STO.WebServices.DataObjects;

//
//  This converts the Account (or Company in old speak) From Sage ERP.NET or STO.NET to Sage CRM 
//
namespace WelvoNex
{

    /// <summary>
    /// Class to convert the account to Sage CRM XML
    /// </summary>
    public class AccountConverter : CRMConverter
    {
        /// <summary>
        /// Entity name that CrmEntityName hands to the base converter.
        /// </summary>
        public const string CRMENTITYNAME = "account";

        // Tags as expected by Sage CRM - these relate directly to the name of the node created under the Account node
        private const string NODE_LOCAL_NAME                = "state";
        /// <summary>
        /// Values for the state attribute; the conversion below writes only NODE_CREATED.
        /// </summary>
        private const string NODE_CREATED                   = "Created";
        private const string NODE_DELETED                   = "Deleted";

        private const string FIELD_ID                       = "id";

        /// <summary>
        /// Several of these names are used both as XML element names and as DataList keys (phones,
        /// addresses, people, type and the phone parts), so the ERP data must use the same
        /// spelling.
        /// </summary>
        private const string FIELD_TYPE                     = "type";
        private const string FIELD_CREDITLIMIT              = "creditlimit";
        private const string FIELD_PEOPLE                   = "people";
        private const string FIELD_NAME                     = "name";
        private const string FIELD_CURRENCYID               = "currencyid";
        private const string FIELD_DISCOUNTGROUPID          = "discountgroupid";
        private const string FIELD_VALUEDISCOUNTGROUPID     = "valuediscountgroupid";
        private const string FIELD_INVOICEDISCOUNTPERC      = "invoicediscountperc";
        private const string FIELD_LINEDISCOUNTPERC         = "linediscountperc";
        private const string FIELD_ADDRESS                  = "address";
        private const string FIELD_ADDRESSES                = "addresses";
        private const string FIELD_EMAIL                    = "email";
        private const string FIELD_EMAILS                   = "emails";
        public const string FIELD_EMAIL_EMAILADDRESS        = "emailaddress";
        /// <summary>
        /// FIELD_TYPE, FIELD_EMAIL_TYPE and FIELD_PHONE_TYPE all equal "type"; the switch in
        /// GetTransactionRequestEntry can match that string only once, and a second case with any
        /// of them would not compile.
        /// </summary>
        public const string FIELD_EMAIL_TYPE                = "type";
        private const string FIELD_PHONE                    = "phone";
        private const string FIELD_PHONES                   = "phones";
        public const string FIELD_PHONE_TYPE                = "type";
        public const string FIELD_PHONE_CONTRYCODE          = "countrycode";
        public const string FIELD_PHONE_AREACODE            = "areacode";
        public const string FIELD_PHONE_NUMBER              = "number";

        private const string FIELD_ATTRIBUTE_STATE          = "state";
        private const string FIELD_CRMID                    = "crmid";
        private const string FIELD_ONHOLD                   = "onhold";
        private const string FIELD_PAYMENTTERMS             = "payterms";
        private const string FIELD_TERMSAGREED              = "termsagreed";
        private const string FIELD_BALANCE                  = "balance";
        private const string FIELD_TAXRATE                  = "taxrateid";
        private const string FIELD_ACCOUNTINGTYPE           = "accountingtype";
        private const string FIELD_EARLYSETTLEMENTDISCOUNT  = "earlysettlementdiscperc";
        private const string FIELD_REFERENCE                = "reference";
        private const string FIELD_PAYMENTTERMSBASISID      = "paytermsbasisid";
        private const string FIELD_COUNTRYCODEID            = "countrycodeid";
        private const string FIELD_TAXREGNUMBER             = "taxregnumber";
        private const string FIELD_ORDERPRIORITY            = "orderpriority";
        private const string FIELD_SHORTNAME                = "shortname";
        private const string FIELD_EARLYSETTLEMENTDAYS      = "earlysettdays";
        private const string FIELD_PRICINGLISTID            = "erppricinglistid";
        private const string FIELD_WEBSITE                  = "website";
        public const string FIELD_AVAILABLECREDIT           = "availablecredit";

        #region Overrides of CRMConverter

        /// <summary>
        /// Tells the base converter which CRM entity this converter produces.
        /// </summary>
        protected override string CrmEntityName
        {
            get { return CRMENTITYNAME; }
        }

        #endregion

        #region Overrides of CRMConverter

        /// <summary>
        /// Convert the ERP Data of a created account into Sage CRM XML
        /// </summary>
        /// <param name="erpData">The ERP Data to convert</param>
        /// <param name="document">The document to create the elements in</param>
        /// <param name="element">The account element to fill</param>
        protected override void ConvertChangeLogCreated(Sage.STO.WebServices.Framework.ERPData erpData, XmlDocument document, XmlElement element)
        {
            // Logs before the null checks, so a null argument still shows up in the log.
            Logger.Debug(String.Format("WelvoNex.AccountConverter.ConvertChangeLogCreated({0}, {1}, {2})", erpData, document, element));

            if (erpData == null)
            {
                throw new ArgumentNullException("erpData");
            }
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            try
            {
                // Scratch holder reused for each value read below; its initial object is always
                // replaced before use.
                object oValue = new object();

                // Read once and reused as the account id, the email id and the owner key passed to
                // each address. If it is missing, the ToString calls below throw, and the catch
                // logs and rethrows the error.
                object oPrimaryKey = erpData.GetObject(SageStoDataWrapper.CHANGE_PRIMARYKEY);
                    
                {
                    // CHANGE_EMAIL Email
                    if (erpData.DataList.ContainsKey("EmailAddress"))
                    {
                        // Written only when DataList has "EmailAddress". There is a single email
                        // whose id is the account's primary key and whose type is always the
                        // business email resource string.
                        XmlElement emailsElement = document.CreateElement(FIELD_EMAILS);
                        XmlElement emailElement = document.CreateElement(FIELD_EMAIL);
                        emailElement.SetAttribute(FIELD_ATTRIBUTE_STATE, NODE_CREATED);
                        emailElement.SetAttribute(FIELD_ID, oPrimaryKey.ToString());
                        CreateChildElement(emailElement, "intforeignid", oPrimaryKey);
                        CreateChildElement(emailElement, FIELD_TYPE, Sage.STO.WebServices.Resources.Strings.EmailTypeBusiness); 
                        oValue = Utilities.GetNamedValue("EmailAddress", erpData.DataList);
                        CreateChildElement(emailElement, FIELD_EMAIL_EMAILADDRESS, oValue);
                                                
                        emailsElement.AppendChild(emailElement);
                        element.AppendChild(emailsElement);
                    }

                    // CHANGE_PHONE Phone
                    if (erpData.DataList.ContainsKey(FIELD_PHONES))
                    {
                        // Each phone carries its own primary key as its id, unlike the email. The
                        // cast returns null when the value is not a List<ERPData>, and then no
                        // phone is written, as with addresses.
                        List<ERPData> listOfPhones = erpData.DataList[FIELD_PHONES] as List<ERPData> ?? new List<ERPData>();

                        // Appended even when the list is empty, which gives an empty phones
                        // element.
                        XmlElement phonesElement = document.CreateElement(FIELD_PHONES);

                        foreach (ERPData phoneERPData in listOfPhones)
                        {
                            XmlElement phoneElement = document.CreateElement(FIELD_PHONE);

                            phoneElement.SetAttribute(FIELD_ATTRIBUTE_STATE, NODE_CREATED);
                            
                            // Unlike the email, each phone takes its own primary key for both its
                            // id attribute and its intforeignid.
                            oValue = Utilities.GetNamedValue(SageStoDataWrapper.CHANGE_PRIMARYKEY, phoneERPData.DataList);
                            phoneElement.SetAttribute(FIELD_ID, oValue.ToString());
                            CreateChildElement(phoneElement, "intforeignid",   oValue);

                            oValue = Utilities.GetNamedValue(FIELD_TYPE, phoneERPData.DataList);
                            CreateChildElement(phoneElement, FIELD_TYPE,      oValue);

                            oValue = Utilities.GetNamedValue(FIELD_PHONE_CONTRYCODE, phoneERPData.DataList);
                            CreateChildElement(phoneElement, FIELD_PHONE_CONTRYCODE,        oValue);

                            oValue = Utilities.GetNamedValue(FIELD_PHONE_AREACODE, phoneERPData.DataList);
                            CreateChildElement(phoneElement, FIELD_PHONE_AREACODE,        oValue);

                            oValue = Utilities.GetNamedValue(FIELD_PHONE_NUMBER, phoneERPData.DataList);
                            CreateChildElement(phoneElement, FIELD_PHONE_NUMBER,        oValue);

                            phonesElement.AppendChild(phoneElement);
                        }

                        element.AppendChild(phonesElement);
                    }


                    // CHANGE_PRIMARYKEY Key
                    element.SetAttribute(FIELD_ID, oPrimaryKey.ToString());
                    // Mirrors the id attribute set just above as a child element, with the same
                    // key value.
                    CreateChildElement(element, "intforeignid", oPrimaryKey);

                    // CHANGE_CURRENCY Currency
                    CheckAndCreateChildElement(element, Companies.CHANGE_CURRENCY, FIELD_CURRENCYID, erpData.DataList);
                 
                    // CHANGE_ACCOUNTNAME AccountName
                    CheckAndCreateChildElement(element, Companies.CHANGE_ACCOUNTNAME, FIELD_NAME, erpData.DataList);

                    // CHANGE_ACCOUNTTYPE AccountType
                    CheckAndCreateChildElement(element, Companies.CHANGE_ACCOUNTTYPE, FIELD_TYPE, erpData.DataList);


                }

                {
                    // CHANGE_ADDRESSES Addresses
                    if (erpData.DataList.ContainsKey(FIELD_ADDRESSES))
                    {
                        // The as cast gives null when the value is not a List<ERPData>; the
                        // addresses element is still appended, then left empty.
                        List<ERPData> addressesERPDataList = erpData.DataList[FIELD_ADDRESSES] as List<ERPData>;

                        XmlElement addressesElement = document.CreateElement(FIELD_ADDRESSES);

                        // One AddressConverter serves every address. Each call fills the element
                        // passed to it and also gets the account key.
                        AddressConverter addressConverter = new AddressConverter();
                        if (addressesERPDataList != null)
                        {
                            if (addressesERPDataList.Count > 0)
                            {
                                foreach (ERPData addressERPData in addressesERPDataList)
                                {
                                    XmlElement addressElement = document.CreateElement(FIELD_ADDRESS);
                                    // ConvertAddress fills the element created here, while
                                    // PersonConverter below creates its own element from the
                                    // document.
                                    addressConverter.ConvertAddress(addressERPData, addressElement, oPrimaryKey);

                                    addressesElement.AppendChild(addressElement);
                                }
                            }
                        }

                        element.AppendChild(addressesElement);
                    }

                }
                {
                    // CHANGE_PEOPLE People
                    if (erpData.DataList.ContainsKey(FIELD_PEOPLE))
                    {
                        // Unlike addresses, the people element is written only when the value
                        // really is a List<ERPData>; otherwise nothing is added.
                        oValue = Utilities.GetNamedValue(FIELD_PEOPLE, erpData.DataList);
                        List<ERPData> peopleERPDataList = oValue as List<ERPData>;
                        if (peopleERPDataList != null)
                        {
                            XmlElement peopleElement = document.CreateElement(FIELD_PEOPLE);
                            // Appended before it is filled; it still lands after the addresses
                            // block because blocks are appended in order.
                            element.AppendChild(peopleElement);

                            PersonConverter personConverter = new PersonConverter();
                            foreach (ERPData personData in peopleERPDataList)
                            {
                                XmlElement oPersonElement = personConverter.ConvertPerson(personData, document);

                                peopleElement.AppendChild(oPersonElement);
                            }
                        }
                    }
 
                }

                Logger.Debug(String.Format("Completed: WelvoNex.AccountConverter.ConvertChangeLogCreated({0}, {1}, {2})", erpData, document, element));
            }
            catch (Exception oEx)
            {
                Logger.Error(oEx.Message, oEx);
                // Keeps the original as InnerException with the same message, but callers see a
                // plain Exception type.
                throw new Exception(oEx.Message, oEx);
            }
        }

        /// <summary>
        /// Maps one incoming CRM field to an ERP change key and value. For example, name "name"
        /// with value "Acme" gives the entry (Companies.CHANGE_ACCOUNTNAME, "Acme"), while
        /// "creditlimit" or any other unlisted name gives null.
        /// </summary>
        protected override DictionaryEntry? GetTransactionRequestEntry(string name, string value)
        {
            Logger.Debug("WelvoNex.AccountConverter.GetTransactionRequestEntry");

            DictionaryEntry? returnVal = null;

            // Matching is exact and case-sensitive, so "Name" does not match FIELD_NAME.
            switch (name)
            {
                case FIELD_NAME:
                    returnVal = new DictionaryEntry(Companies.CHANGE_ACCOUNTNAME, value);
                    break;

                case FIELD_TYPE:
                    returnVal = new DictionaryEntry(Companies.CHANGE_ACCOUNTTYPE, value);
                    break;

                case FIELD_CURRENCYID:
                    returnVal = new DictionaryEntry(Companies.CHANGE_CURRENCY, value);
                    break;

                // Website is accepted here, although the created-account conversion above never
                // writes it.
                case FIELD_WEBSITE:
                    returnVal = new DictionaryEntry(Companies.CHANGE_WEBSITE, value);
                    break;
            }
            // Logged whether or not a mapping was found.
            Logger.Debug("WelvoNex.AccountConverter.GetTransactionRequestEntry - Completed Sucessfully");

            return returnVal;
        }

        #endregion

    }
}
