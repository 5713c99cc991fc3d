/*
 * Exposes a CRM integration as an ASP.NET SOAP web service. Each web method takes user name,
 * password and company from the HeaderInfo SOAP header and hands the work to a SageCRMIntegration
 * object, which is created lazily; OpenSession instead calls configuration, library information
 * and messaging directly. Every method logs its start and its completion, logs any exception, and
 * rethrows it as a SoapException with the server fault code. OpenSession uses the ASP.NET session
 * id as the session key, returns two version numbers read from configuration in outbound headers,
 * and stores company and person metadata in MetaData.CompanyAndPersonMetaData.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;
using System.Web.Services.Configuration;

using Sage.STO.WebServices.Framework;
using Sage.STO.WebServices.DataObjects;

using Sage.Messaging;
using Sage.STO.WebServices.Resources;

[WebService(Namespace = "http://www.vendor.example")]
[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
public class SageCRM : System.Web.Services.WebService
{
    #region Constants

    /// <summary>
    /// Configuration keys that OpenSession reads to fill the two outbound version headers.
    /// </summary>
    private const string SCHEMA_VERSION_NUMBER_ATTRIBUTE = "SchemaVersionNumber";
    private const string CUSTOMISATION_VERSION_NUMBER_ATTRIBUTE = "CustomisationVersionNumber";

    /// <summary>
    /// These must equal the names of the public header fields below, because each SoapHeader
    /// attribute binds a header to a member by name; renaming a field means changing its constant
    /// too.
    /// </summary>
    private const string SOAP_HEADER_INFO                               = "HeaderInfo";
    private const string SOAP_HEADER_SCHEMA_VERSION_INFORMATION         = "SchemaVersionInformation";
    private const string SOAP_HEADER_CUSTOMISATION_VERSION_INFORMATION  = "CustomisationVersionInformation";
    /// <summary>
    /// Member that receives incoming headers which match no other header member.
    /// </summary>
    private const string SOAP_HEADER_UNKNOWN_HEADERS                    = "unknownHeaders";

    #endregion Constants

    #region Private Member Variables

    /// <summary>
    /// Backing field for CRMIntegration; it stays null until the property is first read.
    /// </summary>
    private SageCRMIntegration _oCRMIntegration;

    #endregion Private Member Variables

    #region Private Properties

    /// <summary>
    /// Builds the integration on first use, rooted at the physical path that Server.MapPath(null)
    /// returns for the current request, and reuses it for the rest of this instance's lifetime.
    /// </summary>
    private SageCRMIntegration CRMIntegration
    {
        get
        {
            if (_oCRMIntegration == null)
            {
                _oCRMIntegration = new SageCRMIntegration(Server.MapPath(null));
            }

            return _oCRMIntegration;
        }
    }

    #endregion Private Properties

    #region Public Member Variables

    /// <summary>
    /// Filled from the incoming header on each call. OpenSession also writes SessionId into it, but
    /// this header is bound in the In direction only.
    /// </summary>
    public CheckHeader HeaderInfo                                       = new CheckHeader();
    /// <summary>
    /// Only OpenSession binds these two with Direction Out, so only its responses carry them.
    /// </summary>
    public SchemaVersionInfo SchemaVersionInformation                   = new SchemaVersionInfo();
    public CustomisationVersionInfo CustomisationVersionInformation     = new CustomisationVersionInfo();
    public SoapUnknownHeader[] unknownHeaders;

    #endregion Public Member Variables

    #region Constructors

    public SageCRM()
    {
    }

    #endregion Constructors

    #region Public Methods

    [WebMethod(EnableSession = true)]
    [SoapHeader(SOAP_HEADER_UNKNOWN_HEADERS)]
    [SoapHeader(SOAP_HEADER_INFO)]
    [SoapHeader(SOAP_HEADER_SCHEMA_VERSION_INFORMATION, Direction = SoapHeaderDirection.Out)]
    [SoapHeader(SOAP_HEADER_CUSTOMISATION_VERSION_INFORMATION, Direction = SoapHeaderDirection.Out)]
    public SessionOpenResult OpenSession()
    {
        // Puts the caller's credentials on the Logger so that later log entries carry them; only
        // OpenSession and GetAuthenticationScheme set these.
        Logger.UserName         = HeaderInfo.UserName;
        Logger.Password         = HeaderInfo.Password;
        Logger.CompanyName      = HeaderInfo.CompanyName;

        Logger.Debug(String.Format("SageCRM.OpenSession({0})", HeaderInfo.ToString()));

        SessionOpenResult oSessionOpenResult = null;

        try
        {
            oSessionOpenResult = new SessionOpenResult();

            // The session id is available here because EnableSession is true on this method.
            HeaderInfo.SessionId                        = Session.SessionID;

            // Version numbers from configuration go into the outbound headers declared on this
            // method.
            SchemaVersionInformation.VersionNumber      = ConfigurationService.GetString(SCHEMA_VERSION_NUMBER_ATTRIBUTE);
            CustomisationVersionInformation.VersionNumber = ConfigurationService.GetString(CUSTOMISATION_VERSION_NUMBER_ATTRIBUTE);

            // The key handed back to the client is the ASP.NET session id itself.
            oSessionOpenResult.SessionKey               = Session.SessionID;

            // The library information string, built with the header credentials and a "true" flag,
            // is the payload of the GetCompanyAndPersonAlphaMetaData message.
            string sLibraryInfoWithFetchComplete = LibraryInformation.GetLibraryInformation(HeaderInfo.UserName, HeaderInfo.Password, HeaderInfo.CompanyName, "true");
            MessageResponseCollection oResponseMessageCollection = new MessageResponseCollection(Messaging.SendMessage("GetCompanyAndPersonAlphaMetaData", sLibraryInfoWithFetchComplete, String.Empty));
            // Any error in the responses throws here, so from this point only successful responses
            // are read, and only the first of them.
            oResponseMessageCollection.ThrowExceptionIfErrorExists();

            IMessageResponse oResponseMessage = oResponseMessageCollection.Successes[0];
            if (oResponseMessage != null)
            {
                XmlDocument oReponse = new XmlDocument();
                oReponse.LoadXml(oResponseMessage.Xml);

                XmlElement oResponseElement = oReponse.DocumentElement;
                // Only a MetaData child directly under the root element is taken, and its outer
                // XML, tags included, is stored. If no such child exists, the stored metadata
                // keeps its previous value.
                XmlNode oChild = oResponseElement.SelectSingleNode("MetaData");
                if (oChild != null)
                {
                    MetaData.CompanyAndPersonMetaData = oChild.OuterXml;
                }
            }

            Logger.Debug(String.Format("Completed: SageCRM.OpenSession({0})", HeaderInfo.ToString()));
        }
        catch (Exception oEx)
        {
            // A failure while logging is swallowed so that the SoapException below is still
            // raised.
            try
            {
                Logger.Error(oEx.Message, oEx);
            }
            catch
            {
                // Just want to catch any logging issues so we can raise the error we need
            }

            // Cuts the message down to the part from "Error Message:" up to "StackTrace:". For
            // "Fault Error Message: bad login StackTrace: at ...", the fault text carries "Error
            // Message: bad login ". If either marker is missing (IndexOf gives -1), or "Error
            // Message:" is at position 0 or after "StackTrace:", the whole message is used
            // instead.
            int iIndexStart = oEx.Message.IndexOf("Error Message:");
            int iIndexEnd = oEx.Message.IndexOf("StackTrace:");
            if ((iIndexStart > 0) && (iIndexStart < iIndexEnd))
            {
                string sSimpleMessage = oEx.Message.Substring(iIndexStart, (iIndexEnd - iIndexStart));
                throw new SoapException("SageCRM.OpenSession: Unable to open session: " + sSimpleMessage, SoapException.ServerFaultCode);
            }
            else
            {
                throw new SoapException("SageCRM.OpenSession: Unable to open session: " + oEx.Message, SoapException.ServerFaultCode);
            }
        }

        return oSessionOpenResult;
    }


    [WebMethod]
    [SoapHeader(SOAP_HEADER_UNKNOWN_HEADERS)]
    [SoapHeader(SOAP_HEADER_INFO)]
    public void CloseSession(string SessionKey)
    {
        // Session state is not enabled here and the Logger credentials are not set; the key alone
        // is passed to the integration.
        Logger.Debug(String.Format("SageCRM.CloseSession({0})", SessionKey));

        try
        {
            CRMIntegration.CloseSession(SessionKey);

            Logger.Debug(String.Format("Completed: SageCRM.CloseSession({0})", SessionKey));
        }
        catch (Exception oEx)
        {
            Logger.Error(oEx.Message, oEx);
            // Each catch in this class logs first and then wraps the message in a server-fault
            // SoapException, so the client always gets a SOAP fault rather than the raw exception.
            throw new SoapException("Unable to close session: " + oEx.Message, SoapException.ServerFaultCode);
        }
    }


    [WebMethod(EnableSession = true)]
    [SoapHeader(SOAP_HEADER_UNKNOWN_HEADERS)]
    [SoapHeader(SOAP_HEADER_INFO)]
    public AuthenticationResult GetAuthenticationScheme()
    {
        Logger.UserName     = HeaderInfo.UserName;
        Logger.Password     = HeaderInfo.Password;
        Logger.CompanyName  = HeaderInfo.CompanyName;

        Logger.Debug("SageCRM.GetAuthenticationScheme()");

        try
        {
            // The whole header object is passed, so the integration decides which credential
            // fields it uses.
            AuthenticationResult oRetVal = CRMIntegration.GetAuthenticationScheme(HeaderInfo);

            Logger.Debug("Completed: SageCRM.GetAuthenticationScheme()");

            return oRetVal;
        }
        catch (Exception oEx)
        {
            Logger.Error(oEx.Message, oEx);
            throw new SoapException("Error in SageCRM.GetAuthenticationScheme: " + oEx.Message, SoapException.ServerFaultCode);
        }
    }


    [WebMethod(EnableSession = true)]
    [SoapHeader(SOAP_HEADER_UNKNOWN_HEADERS)]
    [SoapHeader(SOAP_HEADER_INFO)]
    public Configuration GetConfiguration()
    {
        Logger.Debug("SageCRM.GetConfiguration()");

        try
        {
            // Gets the full HeaderInfo, as GetAuthenticationScheme does.
            Configuration oRetVal = CRMIntegration.GetConfiguration(HeaderInfo);

            Logger.Debug("Completed: SageCRM.GetConfiguration()");

            return oRetVal;
        }
        catch (Exception oEx)
        {
            Logger.Error(oEx.Message, oEx);
            throw new SoapException("Error in GetConfiguration: " + oEx.Message, SoapException.ServerFaultCode);
        }
    }


    [WebMethod(EnableSession = true)]
    [SoapHeader(SOAP_HEADER_UNKNOWN_HEADERS)]
    [SoapHeader(SOAP_HEADER_INFO)]
    public ERPCustomisations GetCustomisations()
    {
        Logger.Debug("SageCRM.GetCustomisations");

        try
        {
            ERPCustomisations oRetVal = CRMIntegration.GetCustomisations(HeaderInfo);

            Logger.Debug("Completed: SageCRM.GetCustomisations");

            return oRetVal;
        }
        catch (Exception oEx)
        {
            Logger.Error(oEx.Message, oEx);
            throw new SoapException("Error in GetCustomisations: " + oEx.Message, SoapException.ServerFaultCode);
        }
    }


    [WebMethod(EnableSession = true)]
    [SoapHeader(SOAP_HEADER_UNKNOWN_HEADERS)]
    [SoapHeader(SOAP_HEADER_INFO)]
    public ChangeLog GetChangeLog(string EntityName, string Token, string LastIdentity)
    {
        string sMessage;

        sMessage = String.Format("SageCRM.GetChangeLog({0}, {1}, {2})", EntityName, Token, LastIdentity);
        Logger.Debug(sMessage);

        try
        {
            // Token and LastIdentity are passed on unchanged; this layer does not read them.
            ChangeLog oRetVal = CRMIntegration.GetChangeLog(HeaderInfo.UserName, HeaderInfo.Password, HeaderInfo.CompanyName, EntityName, Token, LastIdentity);

            sMessage = String.Format("Completed: SageCRM.GetChangeLog({0}, {1}, {2})", EntityName, Token, LastIdentity);
            Logger.Debug(sMessage);

            return oRetVal;
        }
        catch (Exception oEx)
        {
            Logger.Error(oEx.Message, oEx);
            throw new SoapException("Error in GetChangeLog: " + oEx.Message, SoapException.ServerFaultCode);
        }
    }


    [WebMethod(EnableSession = true)]
    [SoapHeader(SOAP_HEADER_UNKNOWN_HEADERS)]
    [SoapHeader(SOAP_HEADER_INFO)]
    public TransactionResult[] ExecuteTransactions(string EntityName, Transaction[] TransactionData)
    {
        // String.Format on an array gives its type name, so this log line shows no transaction
        // contents.
        Logger.Debug(String.Format("SageCRM.ExecuteTransactions({0}, {1})", EntityName, TransactionData));

        try
        {
            // Credentials come from the header on every call rather than from the session opened
            // earlier.
            TransactionResult[] oRetVal = CRMIntegration.ExecuteTransactions(HeaderInfo.UserName, HeaderInfo.Password, HeaderInfo.CompanyName, EntityName, TransactionData);

            Logger.Debug(String.Format("Completed: SageCRM.ExecuteTransactions({0}, {1})", EntityName, TransactionData));

            return oRetVal;
        }
        catch (Exception oEx)
        {
            Logger.Error(oEx.Message, oEx);
            throw new SoapException("Error in ExecuteTransactions: " + oEx.Message, SoapException.ServerFaultCode);
        }
    }

    #endregion Public Methods
}
