/*
 * End-to-end tests of the data type master page through Browser, with direct SQL to seed and
 * inspect the enterprise database. Each test that signs in first clears tbDataType and
 * tbAuditData, so the tests rely on not sharing that data while they run. Names and Row read the
 * grid out of the returned HTML, and AuditRows flattens the audit table into one string for
 * comparison.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using MySqlConnector;
using Xunit;

public class DataTypeMasterTests
{
    private const string MasterPage = "MasterForms/frmDataTypeMaster.aspx";

    /// <summary>
    /// Returns the first column of the first row as text; no row or a NULL gives an empty string,
    /// since Convert.ToString maps null and DBNull to empty.
    /// </summary>
    internal static async Task<string> Sql(string sql)
    {
        using var connection = new MySqlConnection("Server=127.0.0.1;Database=enterprise;User ID=enterprise;Password=enterprise");
        await connection.OpenAsync();
        return Convert.ToString(await new MySqlCommand(sql, connection).ExecuteScalarAsync());
    }

    private static Task<string> Id(string name) => Sql($"SELECT DataTypeId FROM tbDataType WHERE DataTypeNm = '{name}'");

    // user, category, item, table, comment and remark of each audit row
    private static Task<string> AuditRows() => Sql("SELECT GROUP_CONCAT(CONCAT_WS(' ', UserId, ActionCategory, ItemId, TableName, ActionComment, Remark) ORDER BY AuditId SEPARATOR '; ') FROM tbAuditData");

    private static async Task<Browser> SignedInWith(params string[] names)
    {
        await Sql("DELETE FROM tbDataType; DELETE FROM tbAuditData");
        // Names are inserted in the given order, which the unsorted list checks rely on.
        foreach (var name in names)
        {
            await Sql($"INSERT INTO tbDataType (DataTypeNm) VALUES ('{name}')");
        }
        var browser = new Browser();
        await browser.SignIn();
        return browser;
    }

    /// <summary>
    /// Link texts of the grid's name column in page order; the quotes in the postback call appear
    /// as &amp;#39; in the HTML.
    /// </summary>
    private static string[] Names(Browser browser) =>
        Regex.Matches(browser.Html, "lnkbtnDataTypeName&#39;,&#39;&#39;\\)\">([^<]*)</a>").Select(m => m.Groups[1].Value).ToArray();

    // the name of the grid row that holds the data type, such as gdvDataTypes$ctl02
    private static string Row(Browser browser, string name) =>
        Regex.Match(browser.Html, "__doPostBack\\(&#39;([^&]+)\\$lnkbtnDataTypeName&#39;,&#39;&#39;\\)\">" + name + "</a>").Groups[1].Value;

    [Fact]
    public async Task VisitorWithoutSessionIsSentToSignIn()
    {
        var browser = new Browser();
        await browser.Get(MasterPage);
        // Without a session cookie the master page redirects, and Url holds where the request
        // ended.
        Assert.EndsWith("/frmLogin.aspx", browser.Url);
    }

    [Fact]
    public async Task ListShowsEachDataTypeOrTheMessageWhenNone()
    {
        var browser = await SignedInWith();
        // With no rows the page renders the lblMsg span; its absence is checked once rows exist.
        Assert.Contains("<span id=\"lblMsg\">", browser.Html);

        await Sql("INSERT INTO tbDataType (DataTypeNm) VALUES ('Text'), ('Number')");
        await browser.Get(MasterPage);
        Assert.Equal(new[] { "Text", "Number" }, Names(browser));
        Assert.DoesNotContain("<span id=\"lblMsg\">", browser.Html);
    }

    [Fact]
    public async Task HeaderSortsDescendingThenAscending()
    {
        // Seeded in neither sorted order, so each expected list can only come from sorting; the
        // first header click sorts descending.
        var browser = await SignedInWith("Beta", "Alpha", "Gamma");
        var sort = new Dictionary<string, string> { ["__EVENTTARGET"] = "gdvDataTypes", ["__EVENTARGUMENT"] = "Sort$DataTypeNm" };
        await browser.Post(sort);
        Assert.Equal(new[] { "Gamma", "Beta", "Alpha" }, Names(browser));
        await browser.Post(sort);
        Assert.Equal(new[] { "Alpha", "Beta", "Gamma" }, Names(browser));
    }

    [Fact]
    public async Task PagerMovesToTheNextPage()
    {
        // Type01 to Type11; zero padding keeps text order equal to number order, and the first
        // page holds ten of them.
        var names = Enumerable.Range(1, 11).Select(i => $"Type{i:00}").ToArray();
        var browser = await SignedInWith(names);
        Assert.Equal(names[..10], Names(browser));
        await browser.Post(new() { ["__EVENTTARGET"] = "gdvDataTypes", ["__EVENTARGUMENT"] = "Page$2" });
        Assert.Equal(names[10..], Names(browser));
    }

    [Fact]
    public async Task SaveStoresTheNameAndAuditsIt()
    {
        var browser = await SignedInWith();
        await browser.Post(new() { ["txtDataType"] = "Currency", ["txtDescription"] = "Money", ["btnSaveDataType"] = "Save" });
        Assert.Contains("alert('Record Saved Successfully. ')", browser.Html);
        Assert.Equal(new[] { "Currency" }, Names(browser));
        Assert.Contains("<td>Money</td>", browser.Html);
        // User 1, category 0, the new row's id, comment 0 and remark Received.
        Assert.Equal($"1 0 {await Id("Currency")} tbDataType 0 Received", await AuditRows());
        // the time of the change, on the 24-hour clock
        var actionDate = DateTime.ParseExact(await Sql("SELECT ActionDate FROM tbAuditData"), "MM/dd/yy HH:mm", CultureInfo.InvariantCulture);
        // Zero to two minutes old: seconds are not stored, so the parsed time does not lie after
        // now.
        Assert.InRange(DateTime.Now - actionDate, TimeSpan.Zero, TimeSpan.FromMinutes(2));
    }

    [Fact]
    public async Task SaveRefusesANameThatExists()
    {
        var browser = await SignedInWith("Currency");
        await browser.Post(new() { ["txtDataType"] = "Currency", ["btnSaveDataType"] = "Save" });
        Assert.Contains("alert('DataType Already Exist! ')", browser.Html);
        Assert.Equal("1", await Sql("SELECT COUNT(*) FROM tbDataType"));
        // GROUP_CONCAT over no rows is NULL, which Sql returns as an empty string.
        Assert.Equal("", await AuditRows());

        // A 151-character name is expected to fail with the not-saved alert.
        await browser.Post(new() { ["txtDataType"] = new string('X', 151), ["btnSaveDataType"] = "Save" });
        Assert.Contains("alert('Record Not Saved. ')", browser.Html);
    }

    [Fact]
    public async Task NameLinkOpensTheEditPopupAndUpdateSavesIt()
    {
        var browser = await SignedInWith("Date");
        var id = await Id("Date");
        // Posting the row link's name as __EVENTTARGET is what its __doPostBack would send.
        await browser.Post(new() { ["__EVENTTARGET"] = Row(browser, "Date") + "$lnkbtnDataTypeName" });
        Assert.Contains("value=\"Date\" name=\"txtUpdateDataType\"", browser.Html);
        // ModalPopupExtender's startup script sets display to block once in the link's click
        // handler and once more only after Show(), so two matches mean the popup opens on load.
        Assert.Equal(2, Regex.Matches(browser.Html, "getElementById\\('pnlUpdateDataType'\\).style.display='block'").Count);

        await browser.Post(new() { ["txtUpdateDataType"] = "DateTime", ["txtUpdateDesc"] = "Day and time", ["btnUpdateDataType"] = "Update" });
        Assert.Contains("alert('Record Updated Successfully. ')", browser.Html);
        Assert.Equal(new[] { "DateTime" }, Names(browser));
        Assert.Contains("<td>Day and time</td>", browser.Html);
        // Category 1 and comment 1 for an update, on the same id as before.
        Assert.Equal($"1 1 {id} tbDataType 1 Received", await AuditRows());

        // Reopens the edit form on the renamed row before the over-long update.
        await browser.Post(new() { ["__EVENTTARGET"] = Row(browser, "DateTime") + "$lnkbtnDataTypeName" });
        await browser.Post(new() { ["txtUpdateDataType"] = new string('X', 151), ["btnUpdateDataType"] = "Update" });
        Assert.Contains("alert('Record Not Updated. ')", browser.Html);
    }

    [Fact]
    public async Task DeleteRemovesTheCheckedRowsAndAuditsEach()
    {
        var browser = await SignedInWith("Text", "Number", "Date");
        var text = await Id("Text");
        var date = await Id("Date");
        // Checked boxes post as on; Number is left unchecked.
        await browser.Post(new() { [Row(browser, "Text") + "$Chk"] = "on", [Row(browser, "Date") + "$Chk"] = "on", ["btnDeleteDataType"] = "Delete" });
        Assert.Contains("alert('DataType Deleted  Successfully. ')", browser.Html);
        Assert.Equal(new[] { "Number" }, Names(browser));
        // One audit row per deleted id, Text's first.
        Assert.Equal($"1 2 {text} tbDataType 2 Deleted; 1 2 {date} tbDataType 2 Deleted", await AuditRows());
    }

    [Fact]
    public async Task DeleteNamesARowThatWasNotDeleted()
    {
        var browser = await SignedInWith("Text", "Number");
        // The form is built while both rows are listed; Number is then removed from the table, so
        // its delete finds nothing and the alert names it, while Text is still deleted.
        var check = new Dictionary<string, string> { [Row(browser, "Text") + "$Chk"] = "on", [Row(browser, "Number") + "$Chk"] = "on", ["btnDeleteDataType"] = "Delete" };
        await Sql("DELETE FROM tbDataType WHERE DataTypeNm = 'Number'");
        await browser.Post(check);
        Assert.Contains("alert('Cannot Delete Number Data Type Because It is in used')", browser.Html);
        Assert.Empty(Names(browser));
    }
}
