using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using Xunit;

/// <summary>
/// The web methods, called on the service class in an HTTP context with a session, as ASMX calls
/// them; the web root is the tests' output folder, with the service's web.config.
/// </summary>
public class ServiceTests
{
    private class WorkerRequest : SimpleWorkerRequest
    {
        public WorkerRequest() : base("/", AppDomain.CurrentDomain.BaseDirectory, "SageCRM.asmx", "", TextWriter.Null) { }

        public override string MapPath(string path)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.TrimStart('/'));
        }
    }

    private static SageCRM NewService(string userName, string companyName)
    {
        AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
        AppDomain.CurrentDomain.SetData(".appVPath", "/");
        HttpContext context = new HttpContext(new WorkerRequest());
        SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("session-1", new SessionStateItemCollection(),
            new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
        HttpContext.Current = context;

        SageCRM service = new SageCRM();
        service.HeaderInfo.UserName = userName;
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
}
