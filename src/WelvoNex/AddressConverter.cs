/*
 * Converts address data between the CRM entity "address" and ERP data objects. Incoming
 * transaction fields go through GetTransactionRequestEntry, which renames each recognised CRM
 * field to its ERP change key. ConvertAddress goes the other way: it writes one ERP entry's values
 * as child elements of a supplied XML element. Building change-log entries through
 * ConvertChangeLogCreated throws, so that path cannot be used for addresses.
 */
using System;
using System.Xml;
using System.Collections;
using Sage.STO.WebServices.Framework;
using Sage.STO.WebServices.DataObjects;

namespace WelvoNex
{
	public class AddressConverter : CRMConverter
	{
		public const string CRMENTITYNAME = "address";

		protected override string CrmEntityName
		{
			get{ return CRMENTITYNAME; }
		}

        protected override void ConvertChangeLogCreated(ERPData erpData, XmlDocument document, XmlElement element)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Returns null for any name not listed, which means that field has no ERP counterpart.
        /// Names must match exactly, because a switch on strings compares them case-sensitively.
        /// </summary>
        protected override DictionaryEntry? GetTransactionRequestEntry(string name, string value)
        {
            DictionaryEntry? kvp = null;
			switch (name)
			{
				case "address1" :
					kvp = new DictionaryEntry(Sage.STO.WebServices.DataObjects.Address.CHANGE_ADDRESS1, value);
					break;
				case "address2" :
					kvp = new DictionaryEntry(Sage.STO.WebServices.DataObjects.Address.CHANGE_ADDRESS2, value);
					break;
				case "address3" :
					kvp = new DictionaryEntry(Sage.STO.WebServices.DataObjects.Address.CHANGE_ADDRESS3, value);
					break;
				case "address4" :
					kvp = new DictionaryEntry(Sage.STO.WebServices.DataObjects.Address.CHANGE_ADDRESS4, value);
					break;
				case "city" :
					kvp = new DictionaryEntry(Sage.STO.WebServices.DataObjects.Address.CHANGE_ADDRESSCITY, value);
					break;
                case "country":
                    kvp = new DictionaryEntry(Sage.STO.WebServices.DataObjects.Address.CHANGE_ADDRESSCOUNTRY, value);
                    break;
                case "postcode":
					kvp = new DictionaryEntry(Sage.STO.WebServices.DataObjects.Address.CHANGE_ADDRESSPOSTCODE, value);
					break;
                case Sage.STO.WebServices.DataObjects.Address.FIELD_STATE:
					kvp = new DictionaryEntry(Sage.STO.WebServices.DataObjects.Address.CHANGE_ADDRESSSTATE, value);
					break;
                // Convert.ToBoolean accepts "true" or "false" in any letter case and throws
                // FormatException for other text, so a value such as "yes" stops the conversion.
                case "primaryaddress":
                    bool primary = Convert.ToBoolean(value);
                    // The value is stored as a bool, not as the original string, under the ERP key
                    // PrimaryAddress.
                    kvp = new DictionaryEntry("PrimaryAddress", primary);
					break;
                case "type":
                    kvp = new DictionaryEntry("Type", value);
                    break;
			}
			return kvp;
        }
		
        /// <summary>
        /// Marks the element as created and builds its id from the key and the address type. For
        /// example, key 42 with type "Billing" gives "42-Billing", which is used both as the id
        /// attribute and as the intforeignid child.
        /// </summary>
        public void ConvertAddress(ERPData entry, XmlElement containingNode, object primaryKey)
		{
            containingNode.SetAttribute(FIELD_STATE, FIELD_CREATED);

            object obj = Utilities.GetNamedValue("Type", entry.DataList);
            containingNode.SetAttribute(FIELD_ID, string.Format("{0}-{1}", primaryKey.ToString(), obj));
			
            CreateChildElement(containingNode, "intforeignid", string.Format("{0}-{1}", primaryKey.ToString(), obj)); 
            CreateChildElement(containingNode, "type", obj);

            obj = Utilities.GetNamedValue(Sage.STO.WebServices.DataObjects.Address.CHANGE_ADDRESS1, entry.DataList);
            CreateChildElement(containingNode, "address1", obj);

            obj = Utilities.GetNamedValue(Sage.STO.WebServices.DataObjects.Address.CHANGE_ADDRESS2, entry.DataList);
            CreateChildElement(containingNode, "address2", obj);

            obj = Utilities.GetNamedValue(Sage.STO.WebServices.DataObjects.Address.CHANGE_ADDRESS3, entry.DataList);
            CreateChildElement(containingNode, "address3", obj);

            obj = Utilities.GetNamedValue(Sage.STO.WebServices.DataObjects.Address.CHANGE_ADDRESS4, entry.DataList);
			CreateChildElement(containingNode, "address4", obj);

            obj = Utilities.GetNamedValue(Sage.STO.WebServices.DataObjects.Address.CHANGE_ADDRESSCITY, entry.DataList);
            CreateChildElement(containingNode, "city", obj);

            obj = Utilities.GetNamedValue(Sage.STO.WebServices.DataObjects.Address.CHANGE_ADDRESSSTATE, entry.DataList);
            CreateChildElement(containingNode, Sage.STO.WebServices.DataObjects.Address.FIELD_STATE, obj);

            obj = Utilities.GetNamedValue(Sage.STO.WebServices.DataObjects.Address.CHANGE_ADDRESSCOUNTRY, entry.DataList);
            CreateChildElement(containingNode, "country", obj);

            obj = Utilities.GetNamedValue(Sage.STO.WebServices.DataObjects.Address.CHANGE_ADDRESSPOSTCODE, entry.DataList);
            CreateChildElement(containingNode, "postcode", obj);

            // A Boolean True is written as "true", matching the lower-case text that
            // GetTransactionRequestEntry parses back.
            obj = Utilities.GetNamedValue("PrimaryAddress", entry.DataList);
            CreateChildElement(containingNode, "primaryaddress", obj.ToString().ToLower());
				
		}
	}
}
