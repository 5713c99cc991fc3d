/*
 * Checks that extension files in an application folder are merged into the built-in sync schema
 * and customisation data, and that an extension file which is not XML fails its call with a named
 * message. Each call of WithExtension makes a fresh folder, so no test sees another's files.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

/// <summary>
/// GetConfiguration and GetCustomisations, with extension files in a temporary application path.
/// </summary>
public class ConfigurationTests
{
    /// <summary>
    /// Makes a folder under the temp path, named by a new GUID, with the
    /// App_Code/SageCrm/Configuration subfolder where the extensions are read from. A null file
    /// name leaves that subfolder empty, which gives the built-in data alone.
    /// </summary>
    private static SageCRMIntegration WithExtension(string fileName, string xml)
    {
        string applicationPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        string folder = Path.Combine(applicationPath, "App_Code", "SageCrm", "Configuration");
        Directory.CreateDirectory(folder);
        if (fileName != null)
        {
            File.WriteAllText(Path.Combine(folder, fileName), xml);
        }
        return new SageCRMIntegration(applicationPath);
    }

    [Fact]
    public void GetConfigurationAddsTheSchemaExtensions()
    {
        SageCRMIntegration integration = WithExtension("SchemaExtensions.xml",
            "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'>" +
            "<xs:complexType name='phone'><xs:all><xs:element name='extension' type='xs:string'/></xs:all></xs:complexType>" +
            "<xs:element name='opportunity' type='xs:string'/></xs:schema>");

        Configuration configuration = integration.GetConfiguration(new CheckHeader());

        XmlNode schema = configuration.SyncSchema;
        // The base schema's account element must survive the merge, and the extension's
        // opportunity element is added beside it.
        Assert.NotNull(schema.SelectSingleNode("*[local-name()='element' and @name='account']"));
        Assert.NotNull(schema.SelectSingleNode("*[local-name()='element' and @name='opportunity']"));
        // Exactly one phone type may remain, and its element is the extension's, so a type of the
        // same name is replaced rather than added twice.
        XmlNode phone = Assert.Single(schema.SelectNodes("*[local-name()='complexType' and @name='phone']").Cast<XmlNode>());
        Assert.Equal("extension", ((XmlElement)phone.SelectSingleNode(".//*[local-name()='element']")).GetAttribute("name"));
    }

    [Fact]
    public void GetCustomisationsMergesTheExtensionsInPlaceOfTheSameName()
    {
        Assert.Equal("<getcustomisationsresponse><emailtypes><emailtype>Business</emailtype></emailtypes></getcustomisationsresponse>",
            WithExtension(null, null).GetCustomisations(new CheckHeader()).CustomisationData.OuterXml);

        ERPCustomisations customisations = WithExtension("CustomisationDataExtensions.xml",
            "<emailtypes><emailtype>Home</emailtype></emailtypes>").GetCustomisations(new CheckHeader());

        // The extension's emailtypes takes the place of the built-in one of the same name: Home
        // replaces Business rather than joining it.
        Assert.Equal("<getcustomisationsresponse><emailtypes><emailtype>Home</emailtype></emailtypes></getcustomisationsresponse>",
            customisations.CustomisationData.OuterXml);
    }

    [Fact]
    public void ExtensionFilesThatAreNotXmlFailTheirJob()
    {
        Exception schemaFailure = Assert.Throws<Exception>(() =>
            WithExtension("SchemaExtensions.xml", "not xml").GetConfiguration(new CheckHeader()));
        // Only the start of the schema message is fixed, since the parser's own reason follows it;
        // the customisation message names the file and nothing more.
        Assert.StartsWith("GetConfiguration failed: The sync schema could not be built:", schemaFailure.Message);

        Exception customisationFailure = Assert.Throws<Exception>(() =>
            WithExtension("CustomisationDataExtensions.xml", "not xml").GetCustomisations(new CheckHeader()));
        Assert.Equal("GetCustomisations failed: Failed to merge CustomisationDataExtensions.xml", customisationFailure.Message);
    }
}
