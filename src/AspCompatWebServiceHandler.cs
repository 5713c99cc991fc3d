/*
 * Serves web service requests through a Page so they run in ASP compatibility mode. The async
 * handler methods hand off to the Page's AspCompat begin and end methods. OnInit then passes the
 * request to the standard web service handler.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Web.SessionState;
using Sage.STO.WebServices.Framework;

public class AspCompatWebServiceHandler : System.Web.UI.Page, System.Web.IHttpAsyncHandler, System.Web.SessionState.IRequiresSessionState
{
  protected override void OnInit(EventArgs e)
  {
    System.Web.Services.Protocols.WebServiceHandlerFactory factory = new System.Web.Services.Protocols.WebServiceHandlerFactory();
    IHttpHandler handler = factory.GetHandler(Context, Context.Request.HttpMethod, Context.Request.FilePath,
                                              Context.Request.PhysicalPath);
    handler.ProcessRequest(Context);
    // Tells ASP.NET to skip to EndRequest once the web service handler has written its response.
    Context.ApplicationInstance.CompleteRequest();
  }

  public IAsyncResult BeginProcessRequest(HttpContext context, AsyncCallback cb, Object extraData)
  {
    return AspCompatBeginProcessRequest(context, cb, extraData);
  }

  public void EndProcessRequest(IAsyncResult result)
  {
    AspCompatEndProcessRequest(result);
  }
}
