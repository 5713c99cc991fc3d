// Stand-in for the ERP's account entity, which can't be had here: it applies the CRM's change
// requests to the company's in-memory store (CompanyStore) and answers the changes made since a
// token.
using System;
using System.Collections.Generic;
using Sage.STO.WebServices.DataObjects;
using Sage.STO.WebServices.Framework;
using WelvoNex;

namespace Sage.STO.WebServices.BusinessLogic
{
    public class Entity
    {
        #region Constants

        private const string CHANGE_EMAILADDRESS = "EmailAddress";
        private const string CHANGE_PRIMARYADDRESS = "PrimaryAddress";
        private const string FIELD_ADDRESSES = "addresses";

        #endregion

        private readonly CompanyStore _store;

        public Entity(CompanyStore store)
        {
            _store = store;
        }

        #region Public Methods

        /// <summary>
        /// Applies each account of the request and answers one result for it, with its nested
        /// records as sub-results. Each account created or updated becomes a Created change with
        /// the record as it now stands, each deleted one a Deleted change with its key.
        /// </summary>
        public ERPTransactionResult[] ExecuteTransactions(TransactionList transactions)
        {
            Logger.Debug("Entity.ExecuteTransactions(" + _store.CompanyName + ")");

            List<ERPTransactionResult> results = new List<ERPTransactionResult>();
            lock (_store)
            {
                foreach (DataChange change in transactions.TransactionsList)
                {
                    ERPData account;
                    ERPTransactionResult result = Apply(change, _store.Accounts, out account);
                    results.Add(result);

                    if (result.Status != TransactionStatus.Success || change.Action == ERPTransactionActionEnum.None)
                    {
                        continue;
                    }

                    ERPData logged;
                    if (change.Action == ERPTransactionActionEnum.Deleted)
                    {
                        logged = new ERPData();
                        logged.ChangeType = ERPChangeTypeEnum.Deleted;
                        logged.DataList.Add(ERPData.FOREIGN_ID, result.ERPID);
                    }
                    else
                    {
                        logged = Copy(account);
                        logged.ChangeType = ERPChangeTypeEnum.Created;
                    }
                    _store.AddChange(logged);
                }
            }

            Logger.Debug("Completed: Entity.ExecuteTransactions(" + _store.CompanyName + ")");
            return results.ToArray();
        }

        /// <summary>
        /// All the changes made after the token.
        /// </summary>
        public ERPDataList GetChanges(string token)
        {
            Logger.Debug("Entity.GetChanges(" + token + ")");

            ERPDataList changes = new ERPDataList();
            lock (_store)
            {
                changes.DataList.AddRange(_store.GetChangesAfter(token));
            }
            changes.AtEnd = true;

            Logger.Debug("Completed: Entity.GetChanges(" + token + ")");
            return changes;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Applies one record to the collection that holds it, then its nested records to its own
        /// collections.
        /// </summary>
        private ERPTransactionResult Apply(DataChange change, List<ERPData> records, out ERPData record)
        {
            ERPTransactionResult result = NewResult(change);
            string key = Utilities.GetNamedValue(SageStoDataWrapper.CHANGES_LOCALID, change.ChangeList) as string;
            record = null;

            if (change.Action == ERPTransactionActionEnum.Created)
            {
                key = _store.NextKey();
                record = new ERPData();
                record.DataList.Add(SageStoDataWrapper.CHANGE_PRIMARYKEY, key);
                if (change.Name == PersonConverter.CRMENTITYNAME)
                {
                    record.ChangeType = ERPChangeTypeEnum.Insert;
                    record.DataList.Add(FIELD_ADDRESSES, new List<ERPData>());
                }
                else if (change.Name == AddressConverter.CRMENTITYNAME)
                {
                    record.DataList.Add(CHANGE_PRIMARYADDRESS, false);
                }
                records.Add(record);
            }
            else if (change.Action != ERPTransactionActionEnum.None)
            {
                record = records.Find(delegate(ERPData held) { return key != null && key == held.GetString(SageStoDataWrapper.CHANGE_PRIMARYKEY); });
                if (record == null)
                {
                    result.Status = TransactionStatus.UnrecoverableError;
                    result.Message = String.Format("The ERP holds no {0} with the key \"{1}\".", change.Name, key);
                }
                else if (change.Action == ERPTransactionActionEnum.Deleted)
                {
                    records.Remove(record);
                    record = null;
                }
            }

            result.ERPID = key;
            if (record != null)
            {
                ApplyFields(change, record, result);
            }
            return result;
        }

        private void ApplyFields(DataChange change, ERPData record, ERPTransactionResult result)
        {
            foreach (KeyValuePair<string, object> field in change.ChangeList)
            {
                List<DataChange> containers = field.Value as List<DataChange>;
                if (containers == null)
                {
                    if (field.Key != SageStoDataWrapper.CHANGES_LOCALID)
                    {
                        record.DataList[field.Key] = field.Value;
                    }
                    continue;
                }

                // The addresses, phones, emails and people elements only hold the records.
                int emails = 0;
                foreach (DataChange container in containers)
                {
                    foreach (object nested in container.ChangeList.Values)
                    {
                        List<DataChange> nestedRecords = nested as List<DataChange>;
                        if (nestedRecords == null)
                        {
                            continue;
                        }

                        foreach (DataChange nestedRecord in nestedRecords)
                        {
                            ERPData kept;
                            result.AddSubResult(container.Name == EmailsConverter.CRMENTITYNAME
                                ? ApplyEmail(nestedRecord, record, emails++ == 0)
                                : Apply(nestedRecord, GetCollection(record, container.Name), out kept));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The ERP keeps one email address on the account or person itself: the first email of a
        /// request sets it, a deleted one clears it.
        /// </summary>
        private ERPTransactionResult ApplyEmail(DataChange change, ERPData owner, bool first)
        {
            ERPTransactionResult result = NewResult(change);
            result.ERPID = owner.GetString(SageStoDataWrapper.CHANGE_PRIMARYKEY);

            object emailAddress = Utilities.GetNamedValue(CHANGE_EMAILADDRESS, change.ChangeList);
            if (change.Action == ERPTransactionActionEnum.Deleted)
            {
                owner.DataList.Remove(CHANGE_EMAILADDRESS);
            }
            else if (first && change.Action != ERPTransactionActionEnum.None && emailAddress != null)
            {
                owner.DataList[CHANGE_EMAILADDRESS] = emailAddress;
            }
            return result;
        }

        private static ERPTransactionResult NewResult(DataChange change)
        {
            ERPTransactionResult result = new ERPTransactionResult();
            result.Name = change.Name;
            result.ForeignID = Utilities.GetNamedValue(SageStoDataWrapper.CHANGES_FOREIGNID, change.ChangeList) as string;
            result.Action = (TransactionAction)Enum.Parse(typeof(TransactionAction), change.Action.ToString());
            result.Status = TransactionStatus.Success;
            return result;
        }

        private static List<ERPData> GetCollection(ERPData owner, string name)
        {
            List<ERPData> collection = Utilities.GetNamedValue(name, owner.DataList) as List<ERPData>;
            if (collection == null)
            {
                collection = new List<ERPData>();
                owner.DataList[name] = collection;
            }
            return collection;
        }

        /// <summary>
        /// A copy of the record and its nested records, so that a change keeps the record as it
        /// stood when the change was made.
        /// </summary>
        private static ERPData Copy(ERPData record)
        {
            ERPData copy = new ERPData();
            copy.ChangeType = record.ChangeType;
            foreach (KeyValuePair<string, object> field in record.DataList)
            {
                List<ERPData> nested = field.Value as List<ERPData>;
                copy.DataList.Add(field.Key, nested == null ? field.Value : nested.ConvertAll<ERPData>(Copy));
            }
            return copy;
        }

        #endregion
    }
}
