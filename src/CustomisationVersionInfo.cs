/*
 * SOAP header that carries a customisation version number string.
 */
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;

public class CustomisationVersionInfo : SoapHeader
{
  private string _versionNumber;

  public string VersionNumber
  {
    get { return _versionNumber; }
    set { _versionNumber = value; }
  }
}
