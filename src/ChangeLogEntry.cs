using System;
using System.Xml;


using Sage.STO.WebServices.Framework;

/// <summary>
/// Pairs a change-log XML node with a token that is used to sort it.
/// </summary>
public class ChangeLogEntry : IComparable
{
  // the instance
  private XmlNode _oInstance;
  // the token to sort upon
  private string _strToken;

  // the default constructor
  public ChangeLogEntry()
  {
    // Blank No Implementation
  }

  public string Token
  {
    get { return _strToken; }
    set { _strToken = value; }
  }

  public XmlNode Instance
  {
    get { return _oInstance; }
    set { _oInstance = value; }
  }

  public int CompareTo(object obj)
  {
    // The argument must be a ChangeLogEntry, or the cast throws. A null Token here throws as well.
    return (Token.CompareTo(((ChangeLogEntry)obj).Token));
  }
}
