/*
 * A SOAP header that carries the caller's user name, password, company name, session id and thread
 * id, each starting as an empty string or zero.
 */
using System.Web.Services.Protocols;

public class CheckHeader : SoapHeader
{
	#region Properties

	private string _userName = string.Empty;
	private string _password = string.Empty;
	private string _companyName = string.Empty;
    private string _sessionId = string.Empty;
    private int _threadID = 0;

	public string UserName
	{
		get { return _userName; }
		set { _userName = value; }
	}

	public string Password
	{
		get { return _password; }
		set { _password = value; }
	}

	public string CompanyName
	{
		get { return _companyName; }
		set { _companyName = value; }
	}

    public string SessionId
    {
        get { return _sessionId; }
        set { _sessionId = value; }
    }

    public int ThreadId
    {
        get { return _threadID; }
        set { _threadID = value; }
    }


	#endregion

	/// <summary>
	/// The output leaves the password out, so the header can be logged.
	/// </summary>
	public override string ToString()
	{
		// The fields are joined with commas in the order user, company, session, thread; for
		// example user "a", company "b", an empty session and thread 3 give "a, b, , 3".
		return string.Format(
			"{0}, {1}, {2}, {3}",
			this.UserName,
			this.CompanyName,
            this.SessionId,
            this.ThreadId);
	}
}
