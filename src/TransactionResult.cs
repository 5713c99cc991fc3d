/*
 * Reports the outcome of a transaction on one entity: its status, its action, a message, and two
 * identifiers, CRMID and ID. Each property only reads and writes its backing field, and no
 * serialization attributes are applied.
 */
using System;
using System.Xml.Serialization;
public class TransactionResult
{
  #region Properties

  private TransactionStatus statusField;

  private string entityNameField;

  private string messageField;

  private TransactionAction actionField;

  private string cRMIDField;

  private string idField;

  public TransactionStatus Status
  {
    get { return statusField; }
    set { statusField = value; }
  }

  public string EntityName
  {
    get { return entityNameField; }
    set { entityNameField = value; }
  }

  public string Message
  {
    get { return messageField; }
    set { messageField = value; }
  }

  public TransactionAction Action
  {
    get { return actionField; }
    set { actionField = value; }
  }

  public string CRMID
  {
    get { return cRMIDField; }
    set { cRMIDField = value; }
  }

  public string ID
  {
    get { return idField; }
    set { idField = value; }
  }
  #endregion
}
