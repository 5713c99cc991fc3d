using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Services;
using System.Xml;
using Sage.STO.WebServices.BusinessLogic;
using Sage.STO.WebServices.Framework;
using Sage.STO.WebServices.DataObjects;
using Sage.STO.WebServices.Resources;

namespace WelvoNex
{
  public class PersonConverter : CRMConverter
  {
    #region Fields

    public const string FIELD_PRIMARYPERSON = "primaryperson";
    public const string FIELD_TYPE = "type";
    public const string FIELD_COMPANYID = "companyid";
    public const string FIELD_SALUTATION = "salutation";
    public const string FIELD_FIRSTNAME = "firstname";
    public const string FIELD_LASTNAME = "lastname";
    public const string FIELD_MIDDLENAME = "middlename";
    public const string FIELD_SUFFIX = "suffix";
    public const string FIELD_GENDER = "gender";
    public const string FIELD_TITLE = "title";
    public const string FIELD_TITLECODE = "titlecode";
    public const string FIELD_DEPARTMENT = "department";
    public const string FIELD_STATUS = "status";
    public const string FIELD_SOURCE = "source";
    public const string FIELD_TERRITORY = "territory";
    public const string FIELD_WEBSITE = "website";
    public const string FIELD_SEGMENTID = "segmentid";
    public const string FIELD_ACCOUNTID = "accountid";

    public const string CRMENTITYNAME = "person";
    #endregion

    #region Protected Properties

    protected override string CrmEntityName
    {
      get { return CRMENTITYNAME; }
    }

    #endregion
    #region Constructors

    public PersonConverter()
    {
    }
    #endregion 

    #region Private Methods

    /// <summary>
    /// Splits a display name and turns a leading salutation into its formatted form. For example,
    /// "mr. John Smith" gives the salutation "Mr." and "miss Jones" gives "Miss". Only Salutation
    /// is set on the returned value.
    /// </summary>
    private PersonName ParsePersonName(string contactName)
    {
      Logger.Debug(String.Format("WelvoNex.PersonConverter.ParsePersonName({0})", contactName));

      // ensure repeated use of this class is safe in this instance
      if (String.IsNullOrEmpty(contactName))
      {
        Logger.Warn(Strings.PersonNameNull);
        contactName = string.Empty;
      }

      PersonName personName = new PersonName();

      // split the first name
      string[] parts = contactName.Split(' ');

      if (parts == null || parts.Length < 1)
      {
        personName.Surname = contactName;
        return personName;
      }


      // strip the . to ensure it is a valid enum and force lowercase to match
      String theSalutation = parts[0].Replace(".", String.Empty).ToLower();

      // Only the lower-case words listed in Salutation match, so the dot stripping and
      // lower-casing above are what let "Dr." or "MRS" be recognised.
      if (Enum.IsDefined(typeof (Salutation), theSalutation))
      {
        // capitalise the text and get the string representation
        String newSalutation = theSalutation.Substring(0, 1).ToUpper();

        // replace the first letter
        theSalutation = theSalutation.Replace(theSalutation.Substring(0, 1), newSalutation);

        // we don't want the Miss salutation stop adding a '.' after the salutation
        if (theSalutation != "Miss")
        {
          // Every matched salutation gets a trailing dot except "Miss", so "mrs" becomes "Mrs.".
          theSalutation = theSalutation.Insert(theSalutation.Length, ".");
        }
        personName.Salutation = theSalutation;

        // Drops the salutation word so that only the name words stay in parts.
        if (parts.Length > 1)
        {
          List<String> contactParts = new List<string>();
          for (int i = 1; i < parts.Length; i++)
          {
            contactParts.Add(parts[i]);
          }
          parts = contactParts.ToArray();
        }
      }

      return personName;
    }

    /// <summary>
    /// Builds one created "phone" element from a phone record. A missing country code, area code or
    /// number becomes an empty child, but a missing type is passed on unchanged.
    /// </summary>
    private XmlElement ConvertPhoneRecord(ERPData phoneRecord, XmlDocument document)
    {
      XmlElement phoneElement = null;
      object valueField;
      // get the field values
      string countryCode = string.Empty;
      string areaCode = string.Empty;
      string number = string.Empty;
      string type = string.Empty;

      valueField = Utilities.GetNamedValue(FIELD_TYPE, phoneRecord.DataList);
      // The "as" casts give null for any value that is not a string, not only for absent keys.
      type = valueField as string;
      valueField = Utilities.GetNamedValue("countrycode", phoneRecord.DataList);      
      countryCode = valueField as string;

      valueField = Utilities.GetNamedValue("areacode", phoneRecord.DataList);
      areaCode = valueField as string;

      valueField = Utilities.GetNamedValue("number", phoneRecord.DataList);
      number = valueField as string;

      phoneElement = document.CreateElement("phone");
      phoneElement.SetAttribute(CRMConverter.FIELD_STATE, CRMConverter.FIELD_CREATED);

      valueField = Utilities.GetNamedValue(SageStoDataWrapper.CHANGE_PRIMARYKEY, phoneRecord.DataList);

      // When the record has no primary key, the id attribute is empty rather than missing.
      phoneElement.SetAttribute(CRMConverter.FIELD_ID, (valueField != null ? valueField.ToString() : string.Empty));      
      CreateChildElement(phoneElement, "intforeignid", valueField) ;
      CreateChildElement(phoneElement, "countrycode", countryCode != null ? countryCode : string.Empty);
      CreateChildElement(phoneElement, "areacode", areaCode != null ? areaCode : string.Empty);
      CreateChildElement(phoneElement, "number", number != null ? number : string.Empty);
      CreateChildElement(phoneElement, FIELD_TYPE, type);

      return phoneElement;
    }

    #endregion

    #region Private Structures & Enumerations

    private class PhoneRecord
    {
      public string CountryCode = string.Empty;
      public string AreaCode = string.Empty;
      public string Number = string.Empty;
    }

    // can add more salutations to get picked up within the import
    private enum Salutation
    {
      dr,
      miss,
      mr,
      mrs,
      ms,
      prof
    }

    struct PersonName
    {
      public string Salutation;
      public string Forename;
      public string MiddleName;
      public string Surname;
    };

    #endregion
    #region Protected Methods

    /// <summary>
    /// This converter builds elements through ConvertPerson, so this override only throws.
    /// </summary>
    protected override void ConvertChangeLogCreated(ERPData erpData, XmlDocument document, XmlElement element)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    /// <summary>
    /// Maps the lower-case XML field names back to the back-office field names. Names with no case
    /// here, such as companyid or segmentid, give null.
    /// </summary>
    protected override DictionaryEntry? GetTransactionRequestEntry(string name, string value)
    {
      DictionaryEntry? retVal = null;
      switch (name)
      {
        case FIELD_ACCOUNTID: retVal = new DictionaryEntry("AccountID", value);
              break;
        case FIELD_DEPARTMENT: retVal = new DictionaryEntry("Department", value);
              break;
        case FIELD_FIRSTNAME: retVal = new DictionaryEntry("FirstName", value);
              break;
        case FIELD_GENDER: retVal = new DictionaryEntry("Gender", value);
              break;        
        case FIELD_LASTNAME: retVal = new DictionaryEntry("LastName", value);
              break;        
        case FIELD_MIDDLENAME: retVal = new DictionaryEntry("MiddleName", value);
              break;
        case FIELD_PRIMARYPERSON: retVal = new DictionaryEntry(Sage.STO.WebServices.DataObjects.Person.CHANGE_PRIMARYPERSON, value);
              break;
        case FIELD_SALUTATION: retVal = new DictionaryEntry("Salutation", value);
              break;
        case FIELD_SOURCE: retVal = new DictionaryEntry("Source", value);
              break;
        case FIELD_STATUS: retVal = new DictionaryEntry("Status", value);
              break;
        case FIELD_SUFFIX: retVal = new DictionaryEntry("Suffix", value);
              break;
        case FIELD_TERRITORY: retVal = new DictionaryEntry("Territory", value);
              break;
        case FIELD_TITLE: retVal = new DictionaryEntry("Title", value);
              break;
        case FIELD_TITLECODE: retVal = new DictionaryEntry("TitleCode", value);
              break;
        case FIELD_TYPE: retVal = new DictionaryEntry("Type", value);
              break;        
        case FIELD_WEBSITE: retVal = new DictionaryEntry("WebSite", value);
              break;
      }
      return retVal;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Builds a person element from one change. A Delete gives only the state, the id and the
    /// foreign id. An Insert gives the full record. Any other change type returns the bare element
    /// with no state attribute.
    /// </summary>
    public XmlElement ConvertPerson(ERPData change, XmlDocument document)
    {
      Logger.Debug(String.Format("WelvoNex.PersonConverter.ConvertPerson({0}, {1})", change, document));

      // ensure the change and the document are valid, if not then throw an exception as they are both required
      if (change == null)
      {
        // Both arguments are checked before the try block, so these exceptions are not logged as
        // conversion errors.
        throw new ArgumentNullException("change", "Cannot process a Null change.");
      }
      if (document == null)
      {
        throw new ArgumentNullException("document", "Cannot process a Null document.");
      }

      try
      {
        object valueField = null;

        // create the person element
        XmlElement personElement = document.CreateElement(CRMENTITYNAME);

        if (change.ChangeType == ERPChangeTypeEnum.Delete)
        {
          // add the state attribute
          personElement.SetAttribute(FIELD_STATE, FIELD_DELETED);

          // get the foreign id of the changed record
          // add the Id attribute
          valueField = Utilities.GetNamedValue(ERPData.FOREIGN_ID, change.DataList);
          // Delete records are keyed by FOREIGN_ID, but inserts use CHANGE_PRIMARYKEY. If either
          // key is absent, ToString throws; the catch below logs it and rethrows.
          personElement.SetAttribute(FIELD_ID, valueField.ToString());
          CreateChildElement(personElement, "intforeignid", valueField);
        }
        else if (change.ChangeType == ERPChangeTypeEnum.Insert)
        {
          // add the state attribute
          personElement.SetAttribute(FIELD_STATE, FIELD_CREATED);

          // get the foreign id of the changed record
          // add the Id attribute
          object primaryKey = Utilities.GetNamedValue(SageStoDataWrapper.CHANGE_PRIMARYKEY, change.DataList);
          personElement.SetAttribute(FIELD_ID, primaryKey.ToString());
          CreateChildElement(personElement, "intforeignid", primaryKey);

          // firstname
          valueField = Utilities.GetNamedValue("FirstName", change.DataList);
          CreateChildElement(personElement, FIELD_FIRSTNAME, valueField);

          // middle name
          valueField = Utilities.GetNamedValue("MiddleName", change.DataList);
          CreateChildElement(personElement, FIELD_MIDDLENAME, valueField);

          // lastname
          valueField = Utilities.GetNamedValue("LastName", change.DataList);
          CreateChildElement(personElement, FIELD_LASTNAME, valueField);

          // department
          valueField = Utilities.GetNamedValue("Department", change.DataList);
          CreateChildElement(personElement, FIELD_DEPARTMENT, valueField);

          // title
          valueField = Utilities.GetNamedValue("Title", change.DataList);
          CreateChildElement(personElement, FIELD_TITLE, valueField);

          // // primary person
          bool primaryPerson = Utilities.GetNamedValue(Sage.STO.WebServices.DataObjects.Person.CHANGE_PRIMARYPERSON, change.DataList, false);
          CreateChildElement(personElement, FIELD_PRIMARYPERSON , (primaryPerson ? Boolean.TrueString.ToLower() : Boolean.FalseString.ToLower()));

          // convert the addresses records associated with this file
          List<ERPData> addressRecords = change.DataList["addresses"]  as List<ERPData>;

          XmlElement addressCollectionElement = document.CreateElement("addresses");
          AddressConverter addressConverter = new AddressConverter();

          // The addresses element is appended even when there are no addresses, so the person
          // always carries an empty collection rather than none.
          if (addressRecords != null && addressRecords.Count > 0)
          {
            // there will be a single addresses element under the person, all addresses will be crated as child elements of this
            // create the convert the address record using the AddressConverter class
            foreach (ERPData record in addressRecords)
            {
              XmlElement convertedAddressElement = document.CreateElement("address");
              // Each address is given the person's primary key so that it is tied to its owner.
              addressConverter.ConvertAddress(record, convertedAddressElement, primaryKey);

              // append the address element as child of the addresses collection element
              addressCollectionElement.AppendChild(convertedAddressElement);
            }
          }

          // append the addresses element to the person element
          personElement.AppendChild(addressCollectionElement);

          // convert the phones records associated with this file
          XmlElement phonesCollectionElement = document.CreateElement("phones");
          // Phones follow the same rule: the collection element is always present, even when it is
          // empty.
          personElement.AppendChild(phonesCollectionElement);

          valueField = Utilities.GetNamedValue("phones", change.DataList);
          List<ERPData> phoneRecords = valueField as List<ERPData>;

          if (phoneRecords != null && phoneRecords.Count > 0)
          {
            // convert each phone record and add it to the phones collection
            foreach (ERPData record in phoneRecords)
            {
              XmlElement convertedPhoneElement = ConvertPhoneRecord(record, document);
              // append the phone element to the phones collection
              if (convertedPhoneElement != null)
              {
                phonesCollectionElement.AppendChild(convertedPhoneElement);
              }
            }
          }

          // if there is an email address then
          if (change.DataList.ContainsKey("EmailAddress"))
          {
            // we want to add the email because it was populated
            XmlElement emailsElement = document.CreateElement("emails");
            XmlElement emailElement = document.CreateElement("email");

            // by default the email state is going to be created
            emailElement.SetAttribute(FIELD_STATE, FIELD_CREATED);
            // The email has no key of its own, so it reuses the person's primary key as its id.
            emailElement.SetAttribute(FIELD_ID, primaryKey.ToString());
            CreateChildElement(emailElement, "intforeignid", primaryKey);            


            // default the email address type to business unless we ever get a type which would mean we need to add it
            CreateChildElement(emailElement, FIELD_TYPE, Strings.EmailTypeBusiness);

            valueField = Utilities.GetNamedValue("EmailAddress", change.DataList);
            CreateChildElement(emailElement, "emailaddress", valueField);

            // append the email element to the emails collection
            emailsElement.AppendChild(emailElement);

            // append the emails element to the person element
            personElement.AppendChild(emailsElement);
          }

          // add the website info
          valueField = Utilities.GetNamedValue("WebSite", change.DataList);
          // The website element is written only when a value exists, unlike the name fields, which
          // are always written.
          if (valueField != null)
          {
            CreateChildElement(personElement, FIELD_WEBSITE, valueField.ToString());
          }
        }

        Logger.Debug(String.Format("WelvoNex.PersonConverter.ConvertPerson sucess: {0}", personElement));
        return personElement;
      }
      catch (Exception exception)
      {
        // log the error
        Logger.Error(String.Format(Strings.ConvertPersonError, exception.Message), exception);

        // re-throw error - handled further up the pipeline
        throw exception;
      }

    }
    #endregion
  }
}
