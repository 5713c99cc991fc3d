/*
 * Maps phone fields for the CRM entity "phone". GetTransactionRequestEntry passes type,
 * countrycode, areacode and number through under the same names and returns null for any other
 * field. Building change-log entries throws.
 */
using System;
using System.Xml;
using System.Collections;
using Sage.STO.WebServices.Framework;

namespace WelvoNex
{
	public class PhoneConverter : CRMConverter
	{
		public const string CRMENTITYNAME = "phone";

		protected override string CrmEntityName
		{
			get{ return CRMENTITYNAME; }
		}

        protected override void ConvertChangeLogCreated(ERPData erpData, XmlDocument document, XmlElement element)
        {
            
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// A null result tells the caller that the field has no ERP counterpart.
        /// </summary>
        protected override DictionaryEntry? GetTransactionRequestEntry(string name, string value)
        {
            DictionaryEntry? kvp = null;
			switch (name)
			{
				case "type" :
					kvp = new DictionaryEntry("type", value);
					break;
				case "countrycode" :
					kvp = new DictionaryEntry("countrycode", value);
					break;
				case "areacode" :
					kvp = new DictionaryEntry("areacode", value);
					break;
				case "number" :
					kvp = new DictionaryEntry("number", value);
					break;
			}
			return kvp;
		}
    }
}
