/*
 * Converter for the "people" entity; in an incoming request only the element's id and crmid
 * attributes and its nested elements reach the change list.
 */
using System;
using System.Xml;
using Sage.STO.WebServices.Framework;
using System.Collections;

namespace WelvoNex
{
    public class PeopleConverter : CRMConverter
    {
        public const string CRMENTITYNAME = "people";

        protected override string CrmEntityName
        {
            get { return CRMENTITYNAME; }
        }




        /// <summary>
        /// Returning null makes ConvertTransactionRequest skip every text-valued child.
        /// </summary>
        protected override DictionaryEntry? GetTransactionRequestEntry(string name, string value)
        {
            return null;
        }

        protected override void ConvertChangeLogCreated(ERPData erpData, XmlDocument document, XmlElement element)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
