/*
 * CRM converter for the "email" entity that maps incoming field names to transaction request
 * entries. Converting a created change log entry is not supported and throws.
 */
using System;
using System.Collections;
using System.Xml;
using Sage.STO.WebServices.BusinessLogic;
using Sage.STO.WebServices.Framework;
using Sage.STO.WebServices.DataObjects;

namespace WelvoNex
{
  public class EmailConverter : CRMConverter
  {
    #region Fields

    public const string CRMENTITYNAME = "email";

    #endregion

    #region Protected Properties

    protected override string CrmEntityName
    {
      get { return CRMENTITYNAME; }
    }

    #endregion

    #region Constructors
    public EmailConverter()
    {
    }

    #endregion

    #region Protected Methods

    protected override void ConvertChangeLogCreated(ERPData erpData, XmlDocument document, XmlElement element)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    protected override DictionaryEntry? GetTransactionRequestEntry(string name, string value)
    {
      DictionaryEntry? retVal = null;
      // Matching is exact and case-sensitive: "type" keeps its key and "emailaddress" becomes
      // "EmailAddress". Any other name, "Type" included, falls through and returns null.
      switch (name)
      {
        case "type":
          retVal = new DictionaryEntry("type", value);
          break;
        case "emailaddress":
          retVal = new DictionaryEntry("EmailAddress", value);
          break;

      }
      return retVal;
    }
    #endregion
  }
}
