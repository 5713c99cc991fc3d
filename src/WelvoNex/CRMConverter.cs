/*
 * Base class for entity converters that translate between ERP data objects and CRM XML. In the
 * outbound direction ConvertChangeLog turns each ERPData change into a detached XML element named
 * by the subclass's CrmEntityName, and it hands created records to ConvertChangeLogCreated. In the
 * inbound direction ConvertTransactionsRequest reads each transaction's state attribute as its
 * action and walks the child elements. Text-valued children go through the subclass's
 * GetTransactionRequestEntry, and nested elements go recursively to a converter that
 * CRMConverterFactory picks by element name. ConvertTransactionsResponse flattens ERP results into
 * one array and puts sub-results ahead of their parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Sage.STO.WebServices.Framework;
using Sage.STO.WebServices.DataObjects;
using Sage.STO.WebServices.Resources;

namespace WelvoNex
{
    public abstract class CRMConverter
    {
        // Y8390 Can't guarantee the existence of a 0-prefixed year, so force it
        private static DateTime invalidDateTime = DateTime.Parse("01/01/0001");

        #region Constants

        /// <summary>
        /// The "id" field.
        /// </summary>
        protected const string FIELD_ID = "id";

        /// <summary>
        /// The "name" field.
        /// </summary>
        protected const string FIELD_NAME = "name";
        
        /// <summary>
        /// The "description" field.
        /// </summary>
        protected const string FIELD_DESCRIPTION = "description";

        /// <summary>
        /// The "code" field.
        /// </summary>
        protected const string FIELD_CODE = "code";

        /// <summary>
        /// The "state" field.
        /// </summary>
        protected const string FIELD_STATE = "state";

        /// <summary>
        /// The 'Created' value.
        /// </summary>
        protected const string FIELD_CREATED = "Created";

        /// <summary>
        /// The 'Deleted' value.
        /// </summary>
        protected const string FIELD_DELETED = "Deleted";

        /// <summary>
        /// The "Active" Field.
        /// </summary>
        protected const string FIELD_ACTIVE = "Active";

        /// <summary>
        /// The 'No' value.
        /// </summary>
        protected const string FIELD_NO = "No";

        /// <summary>
        /// The 'Yes' value.
        /// </summary>
        protected const string FIELD_YES = "Yes";

        /// <summary>
        /// The 'crmid' value.
        /// </summary>
        protected const string FIELD_CRMID = "crmid";

        /// <summary>
        /// The 'defaultvalue' value.
        /// </summary>
        protected const string FIELD_DEFAULTVALUE = "defaultvalue";

        /// <summary>
        /// The 'erpdefaultvalue' value.
        /// </summary>
        protected const string FIELD_ERPDEFAULTVALUE = "erpdefaultvalue";

        /// <summary>
        /// Each subclass supplies the element name used for outbound change-log XML;
        /// PeopleConverter, for example, returns "people".
        /// </summary>
        protected abstract string CrmEntityName { get; }

        #endregion

        /// <summary>
        /// Parses the node's "state" attribute case-insensitively into the action enum, so
        /// "created" and "Created" both match. A missing attribute gives None, while text that
        /// names no enum member makes Enum.Parse throw ArgumentException.
        /// </summary>
        protected ERPTransactionActionEnum GetAction(XmlNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            XmlNode nState = node.Attributes[FIELD_STATE];
            if (nState == null) return ERPTransactionActionEnum.None;

            string state = nState.InnerText;
            ERPTransactionActionEnum action = 
                (ERPTransactionActionEnum)Enum.Parse(typeof(ERPTransactionActionEnum), state, true);
            return action;
        }


        /// <summary>
        /// Maps one text-valued child element, whose name arrives lower-cased, to a change-list key
        /// and value; a null return drops that child from the change list.
        /// </summary>
        protected abstract DictionaryEntry? GetTransactionRequestEntry(string name, string value);

        /// <summary>
        /// Subclasses write the created record's data onto element, which was created from
        /// document.
        /// </summary>
        protected abstract void ConvertChangeLogCreated(ERPData erpData, XmlDocument document, XmlElement element);

        protected virtual ChangeLogEntry ConvertChangeLogEntry(ERPData erpData)
        {
            Logger.Debug(string.Format("WelvoNex.CRMConverter.ConvertChangeLogEntry{0})", erpData));
            try
            {
                XmlDocument document = new XmlDocument();
                // The element is created from a fresh document but never appended to it; it is
                // returned on its own as the entry's Instance.
                XmlElement element = document.CreateElement(CrmEntityName);

                // Change types other than Created and Deleted match no case and produce a bare
                // element with no attributes.
                switch (erpData.ChangeType)
                {
                    case ERPChangeTypeEnum.Created:
                        // The subclass fills the element before the state attribute is added, so
                        // any state it sets is overwritten with "Created".
                        ConvertChangeLogCreated(erpData, document, element);
                        element.SetAttribute(FIELD_STATE, FIELD_CREATED);
                        break;
                    case ERPChangeTypeEnum.Deleted:
                        // A deleted record carries only its foreign id and fixed flags; for
                        // example, foreign id "A1" in the people converter gives <people id="A1"
                        // state="Deleted" Active="No"/>.
                        element.SetAttribute(FIELD_ID, erpData.GetString(ERPData.FOREIGN_ID));
                        element.SetAttribute(FIELD_STATE, FIELD_DELETED);
                        element.SetAttribute(FIELD_ACTIVE, FIELD_NO);
                        break;
                }

                ChangeLogEntry entry = new ChangeLogEntry();
                entry.Instance = element;
                // The entry keeps the ERP data's token alongside the XML.
                entry.Token = erpData.Token;
                Logger.Debug(string.Format("Completed: WelvoNex.CRMConverter.ConvertChangeLogEntry{0})", erpData));
                return entry;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message, ex);
                // Any failure is logged and then rethrown as a plain Exception with the same
                // message and the original as InnerException, so callers never see the original
                // exception type at the top level.
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Appends a child element built from parentNode's owner document. A null value becomes
        /// empty text, a string is used as it is, and anything else goes through ToString, so 42
        /// becomes "42".
        /// </summary>
        protected void CreateChildElement(XmlNode parentNode, string elementName, object innerValue)
        {
            XmlElement newChildElement = parentNode.OwnerDocument.CreateElement(elementName);

            string testValue = innerValue as string;
            if (innerValue == null)
            {
                testValue = "";
            }
            else if (testValue == null)
            {
                testValue = innerValue.ToString();
            }

            newChildElement.InnerText = testValue;

            parentNode.AppendChild(newChildElement);
        }

        /// <summary>
        /// Looks erpName up in datalist and, when the value is not null, writes it as a child
        /// element named crmName; a null lookup result writes nothing.
        /// </summary>
        protected void CheckAndCreateChildElement(
            XmlElement element,
            string erpName,
            string crmName,
            Dictionary<string, object> datalist)
        {
            Logger.Debug(String.Format("WelvoNex.CRMConverter.CheckAndCreateChildElement({0}, {1}, {2}, {3})", 
                element, erpName, crmName, datalist));
            
            if (element == null)
            {
                throw new ArgumentNullException("element", "Cannot process a Null XmlElement.");
            }

            // Empty names are rejected just as null ones are, and both throw
            // ArgumentNullException.
            if (String.IsNullOrEmpty(erpName))
            {
                throw new ArgumentNullException("erpName", "Cannot process a Null string.");
            }

            if (String.IsNullOrEmpty(crmName))
            {
                throw new ArgumentNullException("crmName", "Cannot process a Null string.");
            }

            if (datalist == null)
            {
                throw new ArgumentNullException("datalist", "Cannot process a Null Dictionary<string, object>.");
            }
            
            try
            {
                object value = Utilities.GetNamedValue(erpName, datalist);

                if (value != null)
                {
                    if (value is DateTime)
                    {
                        // ToUniversalTime treats a value of unspecified kind as local time, so on
                        // a machine at UTC+1 a value of 14:30 is written with the hour 13.
                        DateTime dateValue = Convert.ToDateTime(value);

                        // Y8390 If the value returned from the Utilities call is the invalidDateTime, use DateTime.Now
                        if (dateValue == invalidDateTime)
                        {
                            // The current local time then goes through the same UTC conversion as
                            // any other date.
                            dateValue = DateTime.Now;
                        }

                        // The trailing Z marks UTC, so the local time is converted to UTC first.
                        value = dateValue.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ");
                    }
                    // Values that are not dates are passed on unchanged and turned into text by
                    // CreateChildElement.
                    CreateChildElement(element, crmName, value);
                }

                Logger.Debug(String.Format("WelvoNex.CRMConverter.CreateChildElement complete."));
            }
            catch (Exception exception)
            {
				Logger.Error(string.Format(Strings.CreateChildElementError, exception.Message), exception);
                // The exception is logged with the CreateChildElementError resource text and then
                // the same exception object is thrown again.
                throw exception;
            }
        }

        /// <summary>
        /// Copies one ERP result field by field; the ERP ForeignID becomes CRMID and the ERPID
        /// becomes ID.
        /// </summary>
        protected TransactionResult ConvertTransactionsResponse(ERPTransactionResult transaction)
        {
            TransactionResult result = new TransactionResult();
            result.Action = transaction.Action;
            result.CRMID = transaction.ForeignID;
            result.EntityName = transaction.Name;
            result.ID = transaction.ERPID;
            result.Message = transaction.Message;
            result.Status = transaction.Status;
            return result;
        }

        /// <summary>
        /// Converts the ERPData entry changeData into CRM accepted XML.
        /// </summary>
        /// <param name="changes">The list of data from the ERP that is to be converted.</param>
        /// <returns>ChangeLog</returns>
        public ChangeLog ConvertChangeLog(ERPDataList changes)
        {
            // The constructor fills each slot with a placeholder, and the loop overwrites those
            // placeholders in list order; an empty list leaves the array null.
            ChangeLog log = new ChangeLog(changes.DataList.Count);

            int i = 0;
            foreach (ERPData entry in changes.DataList)
            {
                log.ChangeLogInstances[i] = ConvertChangeLogEntry(entry);
                i++;
            }

            // Only AtEnd is carried over from the ERP list, so NextPassToken stays null.
            log.AtEnd = changes.AtEnd;

            return log;
        }
 
        /// <summary>
        /// Converts the requested Transactions into a TransactionList object.
        /// </summary>
        /// <returns>TransactionList</returns>
        public TransactionList ConvertTransactionsRequest(Transaction[] transactions)
        {
            if (transactions == null) { throw new ArgumentNullException("transactions"); }

            Logger.Debug("CRMConverter.ConvertTransactionsRequest(" + transactions + ")");

            TransactionList transactionsRequestDataTransactionList = new TransactionList();

            //Get Transaction Request Parameters
            ERPTransactionActionEnum action;
            DataChange change;

            foreach (Transaction trans in transactions)
            {
                // Each top-level transaction takes its action from the state attribute on its
                // instance element and its entity name from that element's own name.
                action = GetAction(trans.Instance);

                change = ConvertTransactionRequest(trans.Instance, trans.Instance.Name, action);
                transactionsRequestDataTransactionList.TransactionsList.Add(change);
            }

            Logger.Debug("CRMConverter.ConvertTransactionsRequest executed successfully.");

            return transactionsRequestDataTransactionList;
        }

        /// <summary>
        /// Converts a transaction request node into a DataChange.
        /// </summary>
        /// <returns>DataChange</returns>
        public DataChange ConvertTransactionRequest(XmlNode instance, string name, ERPTransactionActionEnum action)
        {
            Logger.Debug(string.Format("CRMConverter.ConvertTransactionRequest({0}, {1}, {2})", instance, name, action));

            if (instance == null) { throw new ArgumentNullException("instance"); }
            // FIELD_NAME is "name", so both exceptions report this parameter's name.
            if (name == null) { throw new ArgumentNullException(FIELD_NAME); }
            if (name.Length < 1) { throw new ArgumentException("Argument \"name\" must be specified.", FIELD_NAME); }

            DataChange changeDetail = new DataChange(name, action);

            // The id attribute becomes the local id and the crmid attribute becomes the foreign
            // id; either one may be absent.
            if (instance.Attributes[FIELD_ID] != null) 
            {
                changeDetail.ChangeList.Add(SageStoDataWrapper.CHANGES_LOCALID, instance.Attributes[FIELD_ID].InnerText);
            }

            if (instance.Attributes[FIELD_CRMID] != null) 
            {
                changeDetail.ChangeList.Add(SageStoDataWrapper.CHANGES_FOREIGNID, instance.Attributes[FIELD_CRMID].InnerText);
            }

            //Get Children
            foreach (XmlNode node in instance.ChildNodes)
            {
                // Only element children count, so text, comment and whitespace nodes are skipped.
                if (node.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                // An element with neither content nor attributes, such as <phone/>, adds nothing.
                if (!node.HasChildNodes && node.Attributes.Count < 1)
                {
                    //Skip empty nodes
                    continue;
                }

                //Check if node has text value OR Attributes:
                if (node.HasChildNodes && node.FirstChild.NodeType == XmlNodeType.Text)
                {
                    // A child whose first node is text, such as <Name>abc</Name>, is passed to the
                    // subclass as name "name" with value "abc", and the subclass may return null
                    // to drop it.
                    DictionaryEntry? entry = GetTransactionRequestEntry(node.Name.ToLower(), node.InnerText);

                    if (entry != null)
                    {
                        DictionaryEntry e = (DictionaryEntry)entry;
                        changeDetail.ChangeList.Add(e.Key.ToString(), e.Value);
                    }
                }
                else
                {
                    //Value contains a Namespace Element
                    CRMConverterFactory factory = new CRMConverterFactory();
                    // Any other child, one holding nested elements or having only attributes, is
                    // converted recursively by a converter chosen from its element name; an
                    // unrecognised name makes the factory throw.
                    CRMConverter converter = factory.Create(node.Name);

                    // The child's own state attribute sets its action, separately from the
                    // parent's action.
                    ERPTransactionActionEnum subAction = GetAction(node);
                    DataChange subEntry = converter.ConvertTransactionRequest(node, node.Name, subAction);
                    
                    //Append List of SubEntries into SubEntriesList if any Entry[0].Name already exist
                    List<DataChange> entryList = null;
                    // Children that share a name are gathered into one list under that name; for
                    // example, two <phone> children give a single "phone" key that holds two
                    // DataChange objects.
                    if (changeDetail.ChangeList.ContainsKey(node.Name))
                    {
                        entryList = (List<DataChange>)changeDetail.ChangeList[node.Name];
                        entryList.Add(subEntry);
                    }
                    else
                    {
                        entryList = new List<DataChange>();
                        entryList.Add(subEntry);
                        changeDetail.ChangeList.Add(node.Name, entryList);
                    }
                }
            }

            Logger.Debug("CRMConverter.ConvertTransactionRequest called successfully.");

            return changeDetail;
        }

        /// <summary>
        /// Converts the response from an Transaction Request into an array of Result objects that can be 
        /// consumed by CRM. 
        /// </summary>
        /// <param name="erpResults">The ERP Transaction Result array.</param>
        public TransactionResult[] ConvertTransactionsResponse(ERPTransactionResult[] erpResults)
        {
            List<TransactionResult> crmResults = new List<TransactionResult>();
            // Nested sub-results are flattened into this single list.
            ConvertAndAddERPTransactionResultArray(ref crmResults, erpResults);

            return crmResults.ToArray();
        }


        /// <summary>
        /// Works depth-first and adds each result's sub-results before the result itself, so a
        /// parent P with children C1 and C2 yields C1, C2, P.
        /// </summary>
        private void ConvertAndAddERPTransactionResultArray(ref List<TransactionResult> crmResults, ERPTransactionResult[] erpResults)
        {
            foreach (ERPTransactionResult erpResult in erpResults)
            {
                if (erpResult.HasSubResults)
                {
                    ConvertAndAddERPTransactionResultArray(ref crmResults, erpResult.GetSubResults());
                }

                TransactionResult crmResult = ConvertTransactionsResponse(erpResult);
                crmResults.Add(crmResult);
            }
        }
    }
}
