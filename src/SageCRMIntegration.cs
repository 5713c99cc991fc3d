using System;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;
using System.IO;
using System.Configuration;
using Sage.STO.WebServices.Framework;
using Sage.STO.WebServices.Resources;
using System.Text;
using WelvoNex;

public class SageCRMIntegration
{
    private const string PRODUCT_NAME = "Sage Timberline Office";
	/// <summary>
	/// Fallback for lastIdentity in GetChangeLog when the caller passes null or an empty string.
	/// </summary>
	private const string FIRSTIDENTIY = "00000000";
	/// <summary>
	/// Token handed to GetChanges when the caller supplies a null or empty token, so a first
	/// request always starts from this fixed value.
	/// </summary>
	private const string FIRSTTOKEN 	= "0,0,0,0,0,0,0,0";		
	/// <summary>
	/// Appended to ApplicationPath by plain concatenation, so ApplicationPath is expected without a
	/// trailing separator; "X:\app" gives
	/// "X:\app\App_Code\SageCrm\Configuration\SchemaExtensions.xml".
	/// </summary>
	private const string PATH_TO_CUSTOMISATIONS = "\\App_Code\\SageCrm\\Configuration\\";
	private const string CUSTOMISATION_FILENAME = "CustomisationDataExtensions.xml";
	private const string SCHEMA_FILENAME = "SchemaExtensions.xml";

	#region Private Members

	private Configuration _oConfiguraton;
	private ERPCustomisations _oCustomisations;
	private string _applicationPath;
	

	#endregion

	#region Public Methods

	/// <summary>
	/// Constructor, must set the application path
	/// </summary>
	/// <param name="applicationPath"></param>
	public SageCRMIntegration(string applicationPath)
	{
		// Only null is rejected; every customisation file path is built from this value.
		if (applicationPath == null) {
			throw new ArgumentNullException("applicationPath");
		}
		ApplicationPath = applicationPath;
	}

	#endregion

	#region Private Methods

	// Create internal instance (to avoid muliple of calls to web.config)
	private Configuration configuration {
		// Created once and reused, so every GetConfiguration call on this object fills in and
		// returns the same instance.
		get {
			if(_oConfiguraton == null)
				_oConfiguraton = new Configuration();				
			return _oConfiguraton;
		}
	}

	/// <summary>
	/// ApplicationPath
	/// </summary>
	public string ApplicationPath {
		get {
			return _applicationPath;
		}
		set{
			_applicationPath = value; 
		}
	}
	
	// Create internal ERPCustomisations instance
	private ERPCustomisations Customisations {
		get {
			if(_oCustomisations == null)
				_oCustomisations = new ERPCustomisations();
			return _oCustomisations;
		}
	}

	// Read Embedded SyncScheme from Sage.STO.WebServices.Resources Project
	private XmlNode GetSyncSchema()
	{
		Logger.Debug("GetSyncSchema called");
		XmlDocument xmlDocSchema = new XmlDocument();

		//read embedded schema
		try 
		{
            // The base schema always comes from the embedded resource; any read or parse failure
            // is rethrown as XmlException.
            xmlDocSchema.LoadXml(FileHelper.ReadFromResource("Sage.STO.WebServices.Resources",
                              "Sage.STO.WebServices.Resources.CRM.XML.SageSchema.xsd"));
			
		}
		catch (XmlException xmlEx)
		{
			Logger.Error(String.Format(Strings.GetSynchSchemaReadFailure, GetType().FullName));
			throw new XmlException(String.Format(Strings.GetSynchSchemaReadFailure, GetType().FullName), xmlEx);
		}
		catch (Exception ex)
		{
			Logger.Error(String.Format(Strings.GetSynchSchemaReadFailure, GetType().FullName));
			throw new XmlException(String.Format(Strings.GetSynchSchemaReadFailure, GetType().FullName), ex);
		}

		XmlDocument xmlDocSchemaExtensions = new XmlDocument();
		StringBuilder sbSchemaFile = new StringBuilder(ApplicationPath);
		sbSchemaFile.Append(PATH_TO_CUSTOMISATIONS);
		sbSchemaFile.Append(SCHEMA_FILENAME);
		
		//if any schema extensions
		if (File.Exists(sbSchemaFile.ToString()))
		{
			try 
			{
				try 
				{
					xmlDocSchemaExtensions.LoadXml(FileHelper.ReadFromFile(sbSchemaFile.ToString()));
				}
				catch (XmlException xml)
				{
					Logger.Error(string.Format(Strings.SchemaExtensionLoadError, xml.Message), xml);
					throw xml;
				}
				catch (Exception ex)
				{
					Logger.Error(string.Format(Strings.SchemaExtensionLoadError, ex.Message), ex);
					throw ex;
				}

				// Merges into xmlDocSchema in place, so the DocumentElement returned below carries
				// the extensions.
				XMLHelper.MergeSchemaCustomisations (xmlDocSchema, xmlDocSchemaExtensions);
			}
			catch (Exception ex)
			{
				// Load and merge failures from the inner block are wrapped again here with
				// GetSynchSchemaFailed.
				Logger.Error(string.Format(Strings.GetSynchSchemaFailed, ex.Message), ex);
				throw new Exception(string.Format(Strings.GetSynchSchemaFailed, ex.Message), ex);
			}
		}
		else
		{
			Logger.Debug(sbSchemaFile.ToString() + " does not exist.");
		}
		Logger.Debug("GetSyncSchema completed successfully");
		
		return xmlDocSchema.DocumentElement;
	}


	// Merge any customisation files detailed in the Strings.CustomisationDataList with the merged
	// CustomisationDataExtensions.xml file if it exists.  Note an empty "<getcustomisationsresponse/>"
	// will be returned if there are no customisations at all.  
	private XmlNode GetCustomisations()
	{

		Logger.Debug("Private GetCustomisations called");
		// construct a basic XML element to merge other files into

		XmlDocument xmlResponse = new XmlDocument();
		// One document is reused for every list entry; each LoadXml replaces its previous content.
		XmlDocument xmlCustomisation = new XmlDocument();
		//Fix for 345
		string strCustomisationXml = null;

        try
        {
            //Fix for 345
            string strCustomisationList = FileHelper.ReadFromResource("Sage.STO.WebServices.Resources",
                                  "Sage.STO.WebServices.Resources.CRM.XML.CRMCustomisationList.txt");

            // Splitting on both CR and LF with RemoveEmptyEntries accepts either line ending;
            // "a.xml\r\n\r\nb.xml" gives two entries.
            string[] customisationFiles =
                strCustomisationList.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

            // The root name must match the "/getcustomisationsresponse" path passed to
            // MergeDocuments, or nothing has a place to merge into.
            xmlResponse.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\" ?><getcustomisationsresponse/>");
            // Merge the result with any submitted files
            foreach (string listEntry in customisationFiles)
            {
                string file = listEntry.Trim();

                // Ignore comments, ignore blank lines
                if (!(file.Length < 1 || file.StartsWith("//")))
                {
                    try
                    {
                        // List entries are resource names relative to CRM.XML; "x.xml" is read as
                        // "Sage.STO.WebServices.Resources.CRM.XML.x.xml".
                        strCustomisationXml = FileHelper.ReadFromResource("Sage.STO.WebServices.Resources", "Sage.STO.WebServices.Resources.CRM.XML." + file);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(string.Format("Failed to Load customisation \"{0}\" from Resource", file), ex);
                    }

                    // Read the file
                    xmlCustomisation.LoadXml(strCustomisationXml);

                    // Append the document to the main customisation file 
                    // (Unique names ensure customisations are not duplicated)
                    XMLHelper.MergeDocuments(xmlResponse, xmlCustomisation.DocumentElement, "/getcustomisationsresponse");
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure, including a parse error in one file, aborts the whole call; a partly
            // merged response is never returned.
            throw new Exception("Failed to Load customisations from Resource", ex);
        }


		// Now, If it exists, read the CustomisationDataExtensions.xml file
		xmlCustomisation = new XmlDocument();
		{


			StringBuilder sbCustomisationFile = new StringBuilder(ApplicationPath);
			sbCustomisationFile.Append(PATH_TO_CUSTOMISATIONS);
			sbCustomisationFile.Append(CUSTOMISATION_FILENAME);
            // The external file is merged after all embedded files, into the same root.
            if (File.Exists(sbCustomisationFile.ToString()))
            {
                try
                {
                    xmlCustomisation.LoadXml(FileHelper.ReadFromFile(sbCustomisationFile.ToString()));

                    // And merge it with those found in the DataLists folder
                    XMLHelper.MergeDocuments(xmlResponse, xmlCustomisation.DocumentElement, "/getcustomisationsresponse");
                }
                catch (Exception ex)
                {
                    Logger.Error("GetCustomisations Failed merging external xml file", ex);
                    throw new Exception("Failed to merge CustomisationDataExtensions.xml", ex);
                }
            }
            else
            {
                Logger.Debug(sbCustomisationFile.ToString() + " does not exist.");
            }

            Logger.Debug("Private GetCustomisations completed successfully");
            return xmlResponse.DocumentElement;
		}
	
	}

	#endregion

    /// <summary>
    /// The client calls this service first to determine how it should talk to the 
    /// SageCRM.com ERP Integration service.
    /// </summary>
    /// <param name="checkHeader"></param>
    /// <returns>Authentication information for all future service calls</returns>
    public AuthenticationResult GetAuthenticationScheme(CheckHeader checkHeader)
    {
        Logger.Debug("SageCRM.GetAuthenticationScheme()");
        try
        {
            AuthenticationResult authResult = new AuthenticationResult();
            // Credentials are expected on every call in clear text, matching GetChangeLog and
            // ExecuteTransactions, which take userName and password as arguments.
            authResult.AuthenticationOnEveryCall = true;
            authResult.PasswordHandling = PasswordType.ClearText;
            Logger.Debug("Completed: SageCRM.GetAuthenticationScheme()");
            return authResult;
        }
        catch (Exception ex)
        {
            Logger.Error(ex.Message, ex);
            throw new Exception("Error in SageCRMIntegration.GetAuthenticationScheme: " + ex.Message);
        }
    }

	/// <summary>
	/// Execute the GetConfiguration method
	/// </summary>
	/// <param name="checkHeader">The checkheader instance</param>	
	/// <returns>configuration object containing all the information SageCRM.com requires d
	/// 	uring installation</returns>
	public Configuration GetConfiguration(CheckHeader checkHeader)
	{
		Logger.Debug("GetConfiguration called");
        
		try 
		{
			// build up return values
            configuration.ProductName			= PRODUCT_NAME;
            configuration.SchemaVersion			= ConfigurationService.GetString("SchemaVersionNumber");
            // Reads the same key name, CustomisationVersionNumber, that GetCustomisations uses for
            // Version.
            configuration.ContractVersion	= ConfigurationService.GetString("CustomisationVersionNumber");

			// If this throws, the fields set above stay on the cached configuration instance.
			configuration.SyncSchema		= GetSyncSchema();

		}
		catch (Exception ex)
		{
			Logger.Error(String.Format(Strings.GetConfigurationFailed, ex.Message), ex);
			throw new Exception(String.Format(Strings.GetConfigurationFailed, ex.Message), ex);
		}
		Logger.Debug("GetConfiguration completed successfully");
		// return configuration 
		return configuration;	
	}

	/// <summary>
	/// Execute the GetCustomisations webservice
	/// </summary>
	/// <param name="checkHeader">The checkheader object containing session information</param>
	/// <returns>The Customisation information in the form of a Configuration object</returns>
	public ERPCustomisations GetCustomisations(CheckHeader checkHeader)
	{
		Logger.Debug("GetCustomisations called");

        

		try
		{
			// Get the customisation data and insert into internal ERPCustomisations instance
			Customisations.CustomisationData		= GetCustomisations();
			
		}
		catch (Exception ex)
		{
			Logger.Error(String.Format(Strings.GetCustomisationsFailed, ex.Message), ex);
			throw new Exception(String.Format(Strings.GetCustomisationsFailed, ex.Message), ex);
		}

		// Version is always pulled from the configuration
		Customisations.Version = System.Configuration.ConfigurationManager.AppSettings["CustomisationVersionNumber"];	

        

        Logger.Debug("GetCustomisations completed successfully");
		// Return to SageCRM.com
		return Customisations;
	}

    #region CRM.com Integration Methods

    /// <summary>
    /// Close an open session.
    /// </summary>
    /// <param name="sessionKey">Key that identifies the session</param>
    public void CloseSession(string sessionKey)
    {
        if (sessionKey == null)
        {
            throw new ArgumentNullException("sessionKey");
        }

        if (sessionKey.Length < 1)
        {
            throw new ArgumentException("sessionKey must not be blank.", "sessionKey");
        }

        Logger.Debug("SageCRMIntegration.CloseSession(" + sessionKey + ")");

        Logger.Debug("SageCRMIntegration.CloseSession complete.");
    }
        
    /// <summary>
    /// Return any changes within an entity that have occurred since the last retrieval request.
    /// </summary>
    /// <param name="userName">Login Id of the user who requested the data</param>
    /// <param name="password">Password of the user who requested the data</param>
    /// <param name="companyName">The name of the ERP company from which to retrieve data.</param>
    /// <param name="entityName">Name of the entity to interrogate</param>
    /// <param name="token">Token to use as a starting point</param>
    /// <param name="lastIdentity">The last identity </param>
    /// <returns>The new change log</returns>
    public ChangeLog GetChangeLog(string userName, string password, string companyName, string entityName, string token
        ,string lastIdentity)
    {
        // Empty strings are rejected here too, with ArgumentNullException.
        if (string.IsNullOrEmpty(companyName))
        {
            throw new ArgumentNullException("companyName");
        }
        if (string.IsNullOrEmpty(entityName))
        {
            throw new ArgumentNullException("entityName");
        }
        Sage.STO.WebServices.BusinessLogic.Entity erpEntity =
            new Sage.STO.WebServices.BusinessLogic.EntityFactory().Create(userName, password, companyName, entityName);
        if (erpEntity == null)
        {
            // An entity the factory cannot create yields an empty ChangeLog instead of an error.
            return new ChangeLog();
        }
        lastIdentity = string.IsNullOrEmpty(lastIdentity) ? FIRSTIDENTIY : lastIdentity;
        token = string.IsNullOrEmpty(token) ? FIRSTTOKEN : token;
        ERPDataList erpDataList = erpEntity.GetChanges(token);
        // Changes are ordered before conversion, in whatever order ERPDataList.Sort defines.
        erpDataList.Sort();
        CRMConverter crmConverter = new CRMConverterFactory().Create(entityName);
        
        return crmConverter.ConvertChangeLog(erpDataList);

    }

    /// <summary>
    /// Update the entity with data from SageCRM.com
    /// </summary>
    /// <param name="userName">Login Id of the user who submitted the data</param>
    /// <param name="password">Password of the user who submitted the data</param>
    /// <param name="companyName">The name of the ERP company to update.</param>
    /// <param name="entityName">Object that represents the operation</param>
    /// <param name="transactionData">The data tobe updated or inserted</param>
    /// <returns>Transaction results containing information for synchronisation</returns>
    public TransactionResult[] ExecuteTransactions(string userName, string password, string companyName, string entityName, Transaction[] transactionData)
    {
        // Only null is rejected; an empty entityName reaches the factories.
        if (entityName == null)
        {
            throw new ArgumentNullException("entityName");
        }
        if (string.IsNullOrEmpty(companyName))
        {
            throw new ArgumentNullException("companyName");
        }


        Logger.Debug("SageCRMIntegration.ExecuteTransactions(" + entityName + ", " + transactionData +
                     ", " + companyName + ")");

        // The converter is resolved before the entity, so an unknown entity name returns before
        // the credentials reach EntityFactory.Create.
        CRMConverter crmConverter = new CRMConverterFactory().Create(entityName);
        // Each null from lookup, conversion or execution ends the call with null rather than an
        // exception; callers must handle a null result.
        if (crmConverter == null)
        {
            return null;
        }

        Sage.STO.WebServices.BusinessLogic.Entity erpEntity =
            new Sage.STO.WebServices.BusinessLogic.EntityFactory().Create(userName, password, companyName, entityName);
        if (erpEntity == null)
        {
            return null;
        }

        Sage.STO.WebServices.DataObjects.TransactionList soapTransactions = crmConverter.ConvertTransactionsRequest(transactionData);
        if (soapTransactions == null)
        {
            return null;
        }

        Sage.STO.WebServices.DataObjects.ERPTransactionResult[] erpTransactionResults = erpEntity.ExecuteTransactions(soapTransactions);
        if (erpTransactionResults == null)
        {
            return null;
        }
        TransactionResult[] transactionResults = crmConverter.ConvertTransactionsResponse(erpTransactionResults);
        Logger.Debug("SageCRMIntegration.ExecuteTransactions complete.");
        return transactionResults;
    }

    #endregion 

}

/// <summary>
/// Carries one raw XML node per transaction for ConvertTransactionsRequest.
/// </summary>
public class Transaction
{

    private System.Xml.XmlNode instanceField;

    public System.Xml.XmlNode Instance
    {
        get { return instanceField; }
        set { instanceField = value; }
    }
}

/// <summary>
/// Values are explicit, so reordering members does not change their numbers.
/// </summary>
public enum PasswordType
{
    WSSDigest = 0,
    ClearText = 1,
    NTAuthentication = 2,
}

public enum TransactionAction
{
    None = 0,
    Created = 1,
    Updated = 2,
    Deleted = 3,
}

public enum TransactionStatus
{
    Success = 0,
    RecoverableError = 1,
    UnrecoverableError = 2,
    FatalError = 3,
}
