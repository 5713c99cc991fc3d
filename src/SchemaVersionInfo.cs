/*
 * A SOAP header that carries only a schema version number string.
 */
using System.Web.Services.Protocols;

public class SchemaVersionInfo : SoapHeader
{
	private string _versionNumber;

	public string VersionNumber
	{
		get { return _versionNumber; }
		set { _versionNumber = value; }
	}
}
