/*
 * CRM converter for the "addresses" entity that supplies nothing beyond its entity name.
 * Converting a created change log entry throws, and GetTransactionRequestEntry returns null for
 * every name, so no field is mapped into a transaction request.
 */
using System;
using System.Collections;
using System.Xml;
using Sage.STO.WebServices.Framework;
using Sage.STO.WebServices.DataObjects;

namespace WelvoNex
{
  public class AddressesConverter : CRMConverter
  {
    #region Fields

    public const string CRMENTITYNAME = "addresses";

    #endregion

    #region Protected Properties

    protected override string CrmEntityName
    {
      get { return CRMENTITYNAME; }
    }
    #endregion

    #region Constructors

    public AddressesConverter()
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
      return null;
    }

    #endregion

   
  }
}
