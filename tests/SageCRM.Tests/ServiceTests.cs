/*
 * Calls the service's web methods directly, inside a hand-built HTTP context with an in-process
 * session. The tests check the authentication scheme, what OpenSession logs, answers and caches,
 * the faults for a refused sign-in, and CloseSession's key check. Before each service is made,
 * NewService sets process-wide state: the AppDomain's application paths and HttpContext.Current.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Web.Services.Protocols;
using System.Web.SessionState;
using System.Xml;
using Sage.STO.WebServices.Framework;
using Xunit;

// The web methods share Mono's process-wide web configuration and the metadata cache.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The web methods, called on the service class in an HTTP context with a session, as ASMX calls
/// them; the web root is the tests' output folder. Mono reads no web.config outside its host, so
/// .ci/run checks the versions that OpenSession takes from it over HTTP.
/// </summary>
public class ServiceTests
{
    private class WorkerRequest : SimpleWorkerRequest
    {
        /// <summary>
        /// Serves SageCRM.asmx at virtual root "/" from the test output folder and discards any
        /// response output.
        /// </summary>
        public WorkerRequest() : base("/", AppDomain.CurrentDomain.BaseDirectory, "SageCRM.asmx", "", TextWriter.Null) { }

        public override string MapPath(string path)
        {
            // Leading slashes are trimmed because Path.Combine drops its first argument when the
            // second is rooted; "/App_Code/x" thus maps to App_Code/x under the output folder.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.TrimStart('/'));
        }
    }

    private static SageCRM NewService(string userName, string companyName)
    {
        // Gives the application the same physical root (the output folder) and virtual root ("/")
        // that WorkerRequest uses.
        AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
        AppDomain.CurrentDomain.SetData(".appVPath", "/");
        HttpContext context = new HttpContext(new WorkerRequest());
        // The session's ID, session-1, is what OpenSession must hand back as the session key.
        SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("session-1", new SessionStateItemCollection(),
            new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
        // Set before the service is constructed, so the service and its web methods run in this
        // context and session.
        HttpContext.Current = context;

        SageCRM service = new SageCRM();
        service.HeaderInfo.UserName = userName;
        // A fixed password lets the OpenSession test check that it never reaches the log.
        service.HeaderInfo.Password = "secret";
        service.HeaderInfo.CompanyName = companyName;
        return service;
    }

    [Fact]
    public void GetAuthenticationSchemeAsksForClearTextOnEveryCall()
    {
        AuthenticationResult result = NewService("jo", "acme").GetAuthenticationScheme();

        Assert.Equal(PasswordType.ClearText, result.PasswordHandling);
        Assert.True(result.AuthenticationOnEveryCall);
    }

    [Fact]
    public void OpenSessionAnswersTheSessionKeyAndCachesTheMetaData()
    {
        SageCRM service = NewService("jo", "acme");
        // Standard error is captured so the log can be checked. It is restored in finally so that
        // an OpenSession that throws does not leave later tests writing into this writer.
        TextWriter stderr = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetError(log);

        SessionOpenResult result;
        try { result = service.OpenSession(); } finally { Console.SetError(stderr); }

        Assert.Contains("SageCRM.OpenSession(jo, acme", log.ToString());
        Assert.DoesNotContain("secret", log.ToString());
        Assert.Equal("session-1", result.SessionKey);
        Assert.Equal("session-1", service.HeaderInfo.SessionId);
        XmlDocument metaData = new XmlDocument();
        // The cached text has MetaData as its root, so OpenSession keeps the element inside the
        // ERP's response wrapper; its Company attribute is the signed-in company's name.
        metaData.LoadXml(MetaData.CompanyAndPersonMetaData);
        Assert.Equal("acme", metaData.DocumentElement.GetAttribute("Company"));
        Assert.NotNull(metaData.SelectSingleNode("/MetaData/Person/Field[. = 'FirstName']"));
    }

    [Theory]
    [InlineData("jo", "")]
    [InlineData("", "acme")]
    public void OpenSessionRefusedSendsOnlyTheErrorMessage(string userName, string companyName)
    {
        SoapException fault = Assert.Throws<SoapException>(() => NewService(userName, companyName).OpenSession());

        // An empty user or company name is refused at sign-in. The fault keeps only the text from
        // "Error Message:" up to the stack trace, which leaves the space that preceded
        // "StackTrace".
        Assert.StartsWith("SageCRM.OpenSession: Unable to open session: Error Message: Sign-in refused", fault.Message);
        Assert.EndsWith(" ", fault.Message);
        Assert.DoesNotContain("StackTrace", fault.Message);
    }

    [Fact]
    public void CloseSessionNeedsAKey()
    {
        // Any non-blank key closes without a fault, while an empty key faults.
        NewService("jo", "acme").CloseSession("C80C6D372158B28D6DA71860");

        SoapException fault = Assert.Throws<SoapException>(() => NewService("jo", "acme").CloseSession(""));
        Assert.StartsWith("Unable to close session: sessionKey must not be blank.", fault.Message);
    }
}
