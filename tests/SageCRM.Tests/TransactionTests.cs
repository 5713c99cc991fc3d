/*
 * Sends account records written as CRM XML through ExecuteTransactions and reads them back with
 * GetChangeLog. The tests check per-record results, key assignment, the shape and schema validity
 * of the change-log XML, and which inputs fail one record and which fail the whole call. Two tests
 * call ERPDataList.Sort and AccountConverter.ConvertChangeLog directly with hand-built changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using Sage.STO.WebServices.Framework;
using WelvoNex;
using Xunit;

/// <summary>
/// ExecuteTransactions and GetChangeLog through SageCRMIntegration, against the ERP's stand-in;
/// each test signs in to a company of its own.
/// </summary>
public class TransactionTests
{
    /// <summary>
    /// One new account with one child of each kind; each carries its own crmid, so every result can
    /// be matched to its record.
    /// </summary>
    private const string ACCOUNT =
        "<account crmid='c1' state='Created'><name>Acme Ltd</name><type>Customer</type><currencyid>GBP</currencyid>" +
        "<addresses><address crmid='a1' state='Created'><type>Billing</type><address1>1 High St</address1><primaryaddress>true</primaryaddress></address></addresses>" +
        "<phones><phone crmid='p1' state='Created'><type>Business</type><number>5550100</number></phone></phones>" +
        "<emails><email crmid='e1' state='Created'><type>Business</type><emailaddress>info@acme.example</emailaddress></email></emails>" +
        "<people><person crmid='pe1' state='Created'><firstname>Ann</firstname><lastname>Lee</lastname></person></people></account>";

    private readonly SageCRMIntegration _integration = new SageCRMIntegration(Path.GetTempPath());
    /// <summary>
    /// xUnit builds a new instance for each test, so each test signs in to a fresh company and
    /// reads only its own changes.
    /// </summary>
    private readonly string _company = Guid.NewGuid().ToString();

    private TransactionResult[] Execute(params string[] instances)
    {
        // Each string is parsed into its own document, and its root becomes one transaction; all
        // of them go in a single call, in the given order.
        Transaction[] transactions = instances.Select(xml =>
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            return new Transaction { Instance = document.DocumentElement };
        }).ToArray();
        return _integration.ExecuteTransactions("jo", "secret", _company, "account", transactions);
    }

    private ChangeLogEntry[] ChangesAfter(string token)
    {
        // A null token reads the log from the start, while a token taken from an earlier entry
        // reads only what came after it.
        return _integration.GetChangeLog("jo", "secret", _company, "account", token, null).ChangeLogInstances;
    }

    [Fact]
    public void ExecuteTransactionsAnswersEveryRecordWithTheERPKeysChildrenFirst()
    {
        TransactionResult[] results = Execute(ACCOUNT);

        // Children come back before their account, in the order address, phone, email, person.
        Assert.Equal(new[] { "address", "phone", "email", "person", "account" }, results.Select(r => r.EntityName));
        Assert.Equal(new[] { "a1", "p1", "e1", "pe1", "c1" }, results.Select(r => r.CRMID));
        Assert.All(results, r => Assert.Equal(TransactionStatus.Success, r.Status));
        Assert.All(results, r => Assert.Equal(TransactionAction.Created, r.Action));
        string accountKey = results[4].ID;
        Assert.Equal(accountKey, results[2].ID);
        // Of five results, the email shares the account's key. Four distinct keys therefore mean
        // the address, phone, person and account each have a key of their own.
        Assert.Equal(4, results.Select(r => r.ID).Where(id => !String.IsNullOrEmpty(id)).Distinct().Count());
    }

    [Fact]
    public void GetChangeLogAnswersTheAccountsInTheCRMsXmlThenTheirDeletion()
    {
        string key = Execute(ACCOUNT).Last().ID;

        ChangeLogEntry created = Assert.Single(ChangesAfter(null));
        XmlElement account = (XmlElement)created.Instance;
        XmlDocument document = account.OwnerDocument;
        // The entry's element is made the root of its owner document so Validate can check it;
        // with no handler, Validate throws on the first schema error.
        document.AppendChild(account);
        document.Schemas.Add(XmlSchema.Read(new XmlNodeReader(_integration.GetConfiguration(new CheckHeader()).SyncSchema), null));
        document.Validate(null);
        Assert.Equal(key, account.GetAttribute("id"));
        Assert.Equal("Created", account.GetAttribute("state"));
        Assert.Equal("Acme Ltd", account["name"].InnerText);
        Assert.Equal("Customer", account["type"].InnerText);
        Assert.Equal("GBP", account["currencyid"].InnerText);
        Assert.Equal("info@acme.example", account.SelectSingleNode("emails/email/emailaddress").InnerText);
        Assert.Equal("5550100", account.SelectSingleNode("phones/phone/number").InnerText);
        // An address key is the account key joined to the address type, so a key K gives
        // K-Billing.
        Assert.Equal(key + "-Billing", account.SelectSingleNode("addresses/address/@id").Value);
        Assert.Equal("Ann", account.SelectSingleNode("people/person/firstname").InnerText);

        Execute("<account id='" + key + "' crmid='c1' state='Deleted'/>");

        ChangeLogEntry deleted = Assert.Single(ChangesAfter(created.Token));
        // A deletion carries only the key, the state and Active=No; the crmid sent with the delete
        // is not echoed back.
        Assert.Equal("<account id=\"" + key + "\" state=\"Deleted\" Active=\"No\" />", deleted.Instance.OuterXml);
    }

    [Fact]
    public void ChangesSortInTokenOrderPastTheNinth()
    {
        ERPDataList changes = new ERPDataList();
        foreach (int change in new[] { 10, 2, 9, 11, 1 })
        {
            changes.DataList.Add(new ERPData { Token = "0,0,0,0,0,0,0," + change });
        }

        changes.Sort();

        // Each token is seven zeros followed by the change number. The first 14 characters are the
        // seven "0," pairs, so Substring(14) leaves that number. Ordered as text, 10 and 11 would
        // sort before 2 and 9.
        Assert.Equal(new[] { "1", "2", "9", "10", "11" }, changes.DataList.Select(c => c.Token.Substring(14)));
    }

    [Fact]
    public void AKeyTheERPDoesNotHoldFailsThatRecordAlone()
    {
        TransactionResult[] results = Execute("<account id='99999999' crmid='c9' state='Updated'><name>Nobody</name></account>",
                                              "<account crmid='c2' state='Created'><name>Beta plc</name></account>");

        // The unknown key fails only its own record, and the next record in the same call still
        // succeeds; the log then holds only the new account.
        Assert.Equal(TransactionStatus.UnrecoverableError, results[0].Status);
        Assert.Equal("The ERP holds no account with the key \"99999999\".", results[0].Message);
        Assert.Equal(TransactionStatus.Success, results[1].Status);
        Assert.Equal("Beta plc", Assert.Single(ChangesAfter(null)).Instance["name"].InnerText);
    }

    [Fact]
    public void RequestsWithAnUnknownEntityOrNoCompanyAreRefused()
    {
        // An unknown entity is refused even with no transactions to run. An unknown child element
        // such as notes throws for the whole call rather than failing one record.
        Assert.Throws<ArgumentOutOfRangeException>(() => _integration.ExecuteTransactions("jo", "secret", _company, "contact", new Transaction[0]));
        Assert.Throws<ArgumentOutOfRangeException>(() => Execute("<account state='Created'><notes><note>x</note></notes></account>"));
        // For an unknown entity, GetChangeLog answers no instances instead of throwing; an empty
        // company name throws from both methods.
        Assert.Null(_integration.GetChangeLog("jo", "secret", _company, "contact", null, null).ChangeLogInstances);
        Assert.Throws<ArgumentNullException>(() => _integration.GetChangeLog("jo", "secret", "", "account", null, null));
        Assert.Throws<ArgumentNullException>(() => _integration.ExecuteTransactions("jo", "secret", "", "account", new Transaction[0]));
    }

    [Fact]
    public void AStateIsReadIgnoringCaseAndMustNameAnAction()
    {
        // The state text is matched ignoring case, and a state that names no action throws for the
        // whole call.
        Assert.Equal(TransactionAction.Created, Execute("<account state='CREATED'><name>Acme</name></account>")[0].Action);

        Assert.Throws<ArgumentException>(() => Execute("<account state='Renamed'><name>Acme</name></account>"));
    }

    [Fact]
    public void RepeatedNestedElementsAreGatheredUnderOneName()
    {
        Execute("<account crmid='c1' state='Created'><name>Acme</name>" +
                "<addresses><address state='Created'><type>Billing</type></address></addresses>" +
                "<addresses><address state='Created'><type>Shipping</type></address></addresses></account>");

        // Two addresses elements, each holding one address, are read as one list, so both types
        // come back, Billing then Shipping.
        XmlNodeList addresses = Assert.Single(ChangesAfter(null)).Instance.SelectNodes("addresses/address/type");
        Assert.Equal(new[] { "Billing", "Shipping" }, addresses.Cast<XmlNode>().Select(a => a.InnerText));
    }

    [Fact]
    public void APersonDeletedFromAnAccountIsSentByItsKeyAlone()
    {
        ERPData person = new ERPData { ChangeType = ERPChangeTypeEnum.Delete };
        person.DataList.Add(ERPData.FOREIGN_ID, "00000006");
        ERPData account = new ERPData { ChangeType = ERPChangeTypeEnum.Created, Token = "0,0,0,0,0,0,0,1" };
        account.DataList.Add(SageStoDataWrapper.CHANGE_PRIMARYKEY, "00000001");
        account.DataList.Add("people", new List<ERPData> { person });
        ERPDataList changes = new ERPDataList();
        changes.DataList.Add(account);

        ChangeLog log = new AccountConverter().ConvertChangeLog(changes);

        // The deleted person holds only its foreign key. The converter writes it with state
        // Deleted and that key as both id and intforeignid, and with no other fields.
        Assert.Equal("<person state=\"Deleted\" id=\"00000006\"><intforeignid>00000006</intforeignid></person>",
                     log.ChangeLogInstances[0].Instance.SelectSingleNode("people/person").OuterXml);
    }
}
