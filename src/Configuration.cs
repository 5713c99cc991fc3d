/*
 * Holds configuration values as plain properties: a schema version, a product name, a contract
 * version, and two raw XmlNode schema fragments for Sync and RTD. Each property just reads and
 * writes its backing field, with no validation or defaults.
 */
using System.Xml;
using System.Xml.Serialization;


public class Configuration
{
  #region Properties

  private string schemaVersionField;

  private string productNameField;

  private string contractVersionField;

  private XmlNode syncField;

  private XmlNode RTDField;

  public string SchemaVersion
  {
    get { return schemaVersionField; }
    set { schemaVersionField = value; }
  }

  public string ProductName
  {
    get { return productNameField; }
    set { productNameField = value; }
  }

  public string ContractVersion
  {
    get { return contractVersionField; }
    set { contractVersionField = value; }
  }

  public XmlNode SyncSchema
  {
    get { return syncField; }
    set { syncField = value; }
  }

  public XmlNode RTDSchema
  {
    get { return RTDField; }
    set { RTDField = value; }
  }
  #endregion
}
