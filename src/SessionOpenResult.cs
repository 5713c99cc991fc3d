/*
 * Result of opening a session, serialised with its key as a SessionKey element.
 */
using System.Xml;
using System.Xml.Serialization;
    public class SessionOpenResult
    {
      private string sessionKeyField;

      [XmlElement("SessionKey")]
      public string SessionKey
      {
        get { return sessionKeyField; }
        set { sessionKeyField = value; }
      }
    }
