/*
 * Maps an XML element name to the converter for that entity.
 * CRMConverter.ConvertTransactionRequest calls it for every nested child element, so any nested
 * element name that does not appear here stops the conversion with an exception.
 */
using System;
using Sage.STO.WebServices.Framework;

namespace WelvoNex
{
    /// <summary>
    /// Creates a CRMConverter object based on the type of entity that is being converted. 
    /// </summary>
    public class CRMConverterFactory
    {
        /// <summary>
        /// Creates the CRMConverter object.
        /// </summary>
        public CRMConverter Create(string entityName)
        {
            CRMConverter converter = null;

            // Names must match exactly and case-sensitively, so "Account" or "accounts" fall to
            // the default case, which throws ArgumentOutOfRangeException naming the unexpected
            // value.
            switch (entityName)
            {
                case "account":
                    converter = new AccountConverter();
                    break;
                case "addresses":
                    converter = new AddressesConverter();
                    break;
                case "address":
                    converter = new AddressConverter();
                    break;
                // The people and emails cases use each converter's own CRMENTITYNAME constant
                // ("people" and "emails"), so they stay in step with the names those converters
                // give themselves.
                case PeopleConverter.CRMENTITYNAME:
                    converter = new PeopleConverter();
                    break;
                case "person":
                    converter = new PersonConverter();
                    break;
                case EmailsConverter.CRMENTITYNAME:
                    converter = new EmailsConverter();
                    break;
                case "email":
                    converter = new EmailConverter();
                    break;
                case "phones":
                    converter = new PhonesConverter();
                    break;
                case "phone":
                    converter = new PhoneConverter();
                    break;
                default:
                    throw new ArgumentOutOfRangeException("entityName", "Cannot create Converter. Unexpected Entity Name: " + entityName);
            }

            return converter;
        }
    }
}
