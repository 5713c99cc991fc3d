/*
 * CRM converter for the "phones" entity that only supplies its entity name.
 * ConvertChangeLogCreated throws, and GetTransactionRequestEntry maps no field.
 */
using System;
using System.Collections;
using System.Xml;
using Sage.STO.WebServices.Framework;
using Sage.STO.WebServices.DataObjects;


namespace WelvoNex
{
  public class PhonesConverter : CRMConverter
  {
    #region Fields

    public const string CRMENTITYNAME = "phones";
    #endregion

    #region Protected Properties

    protected override string CrmEntityName
    {
      get { return CRMENTITYNAME; }
    }

    #endregion
    #region Constructors

    public PhonesConverter()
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
      // Returns null for every name and value, so no phone field reaches a transaction request.
      return null;
    }
    #endregion
  }
}
