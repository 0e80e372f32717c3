/*
 * Drives the add and edit other-income form over HTTP and checks both the rendered HTML and the
 * rows the form writes. Each test starts from an empty otherincometype table and three sale modes.
 * It seeds any rows it needs through Sql, then either GETs the form or posts it back. Postbacks
 * first fetch the page so they can echo its hidden state fields. Saved rows are compared as
 * tab-separated text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

// Uses the page served by ./start.sh as a browser does, and reads the pos database with the mysql client.
public class AddOtherIncomePageTests
{
    /// <summary>
    /// The trailing "?" lets each test append "add=1" or "edit=N" directly.
    /// </summary>
    private const string Page = "http://127.0.0.1:8080/Temp/PreferencesOtherIncome/addotherincome.aspx?";
    /// <summary>
    /// The edit test expects this row to render as code SC, Take Away, 1,234.50 and 300.00, with
    /// amount type 1, VAT type 2 and not activated.
    /// </summary>
    private const string Row = "INSERT INTO otherincometype VALUES (5,'SC','Service','Service',2,1234.5,1,1,300,NULL,1,2,0,0)";
    /// <summary>
    /// Redirects stay off so the cancel test can read the 302 status and Location header itself.
    /// </summary>
    private readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });

    /// <summary>
    /// xUnit builds a new instance for each test, so this reset runs before every Fact. The mode
    /// with a 1 in its third column must be left out of the form's list.
    /// </summary>
    public AddOtherIncomePageTests()
    {
        Sql("DELETE FROM otherincometype; DELETE FROM salemode;"
            + " INSERT INTO salemode VALUES (1,'Dine In',0),(2,'Take Away',0),(3,'Closed',1);");
    }

    /// <summary>
    /// The -N and -B flags drop column headers and print tab-separated rows, so SELECT output can
    /// be compared as plain strings. Any nonzero exit fails the test.
    /// </summary>
    private static string Sql(string sql)
    {
        Process mysql = Process.Start(new ProcessStartInfo("mysql", new[] { "-N", "-B", "pos", "-e", sql }) { RedirectStandardOutput = true });
        // The output is read before WaitForExit so a full pipe cannot stall the child process.
        string output = mysql.StandardOutput.ReadToEnd();
        mysql.WaitForExit();
        Assert.Equal(0, mysql.ExitCode);
        return output.Trim();
    }

    /// <summary>
    /// Each field is written as "name=value" and split at the first '=' only, so "__EVENTARGUMENT="
    /// sends an empty value. The page is fetched first because a postback must carry the state
    /// fields from the current render.
    /// </summary>
    private async Task<HttpResponseMessage> PostBack(string query, params string[] fields)
    {
        string form = await client.GetStringAsync(Page + query);
        Dictionary<string, string> values = fields.Select(f => f.Split('=', 2)).ToDictionary(f => f[0], f => f[1]);
        foreach (string name in new[] { "__VIEWSTATE", "__EVENTVALIDATION" })
        {
            // These scraped values overwrite any field of the same name passed in.
            values[name] = Regex.Match(form, "id=\"" + name + "\" value=\"([^\"]*)\"").Groups[1].Value;
        }
        return await client.PostAsync(Page + query, new FormUrlEncodedContent(values));
    }

    /// <summary>
    /// Only the name, amount and not-calculate-price vary. The other fixed values reappear in the
    /// expected rows, for example sale mode 1, VAT type 2 and activated 1.
    /// </summary>
    private Task<HttpResponseMessage> Save(string query, string name, string amount, string overPrice)
    {
        return PostBack(query, "txtIncomeCode=OI", "txtIncomeName=" + name, "ddListSaleMode=1", "txtAmount=" + amount,
            "radioAmountType=0", "radioIncludeServiceCharge=1", "txtNotCalculatePrice=" + overPrice,
            "radioIsDefault=0", "radioVATType=2", "radioActivated=1", "btnSave=Save");
    }

    private static void AssertChecked(string html, string list, string value)
    {
        // This relies on radio inputs rendering name, value, then checked, in that order.
        Assert.Matches("name=\"" + list + "\" value=\"" + value + "\" checked=\"checked\"", html);
    }

    [Fact]
    public async Task AddFormListsSaleModesNotDeletedAndDefaults()
    {
        string html = await client.GetStringAsync(Page + "add=1");

        // "All Sale Mode" comes first as value 0, and Closed must not appear.
        Assert.Matches("<option value=\"0\">All Sale Mode</option>\\s*<option value=\"1\">Dine In</option>\\s*"
            + "<option value=\"2\">Take Away</option>\\s*</select>", html);
        AssertChecked(html, "radioAmountType", "0");
        AssertChecked(html, "radioIncludeServiceCharge", "0");
        AssertChecked(html, "radioIsDefault", "0");
        AssertChecked(html, "radioVATType", "0");
        AssertChecked(html, "radioActivated", "1");
    }

    [Fact]
    public async Task SaveOnAddWritesTheRowUnderTheHighestIdPlusOne()
    {
        // Renumbering the seed to 2 makes the expected new id 2 + 1 = 3, and the WHERE clause
        // hides the seed.
        Sql(Row + "; UPDATE otherincometype SET IncomeTypeID = 2");

        // "1,234.5" must be parsed with its separator, the empty price must be stored as 0, and
        // the apostrophe must survive.
        string html = await (await Save("add=1", "Chef's fee", "1,234.5", "")).Content.ReadAsStringAsync();

        Assert.Contains("alert('Success.');location.replace('settingOtherIncome.aspx');", html);
        Assert.Equal("3\tOI\tChef's fee\tChef's fee\t1\t1234.5000\t0\t1\t0.0000\tNULL\t0\t2\t1\t0",
            Sql("SELECT * FROM otherincometype WHERE IncomeTypeID <> 2"));
    }

    [Fact]
    public async Task EditFormShowsTheRow()
    {
        Sql(Row);

        string html = await client.GetStringAsync(Page + "edit=5");

        Assert.Contains("value=\"SC\" name=\"txtIncomeCode\"", html);
        Assert.Contains("value=\"Service\" name=\"txtIncomeName\"", html);
        Assert.Contains("<option selected=\"selected\" value=\"2\">Take Away</option>", html);
        // Amounts render with grouping and two decimals, so 1234.5 shows as "1,234.50".
        Assert.Contains("value=\"1,234.50\" name=\"txtAmount\"", html);
        Assert.Contains("value=\"300.00\" name=\"txtNotCalculatePrice\"", html);
        AssertChecked(html, "radioAmountType", "1");
        AssertChecked(html, "radioIncludeServiceCharge", "1");
        AssertChecked(html, "radioIsDefault", "1");
        AssertChecked(html, "radioVATType", "2");
        AssertChecked(html, "radioActivated", "0");
    }

    [Fact]
    public async Task SaveOnEditUpdatesTheRow()
    {
        Sql(Row);

        string html = await (await Save("edit=5", "Delivery", "20", "1,000")).Content.ReadAsStringAsync();

        Assert.Contains("alert('Success.')", html);
        // The unfiltered SELECT shows that id 5 was updated in place and no second row was added,
        // and "1,000" was stored as 1000.0000.
        Assert.Equal("5\tOI\tDelivery\tDelivery\t1\t20.0000\t0\t1\t1000.0000\tNULL\t0\t2\t1\t0",
            Sql("SELECT * FROM otherincometype"));
    }

    [Fact]
    public async Task CancelAndBackGoToTheSettingsPage()
    {
        HttpResponseMessage cancel = await PostBack("add=1", "btnCancel=Cancel");
        // Setting __EVENTTARGET does what the LinkButton's client script does when clicked.
        HttpResponseMessage back = await PostBack("edit=5", "__EVENTTARGET=linkBack", "__EVENTARGUMENT=");

        foreach (HttpResponseMessage answer in new[] { cancel, back })
        {
            Assert.Equal(HttpStatusCode.Found, answer.StatusCode);
            // Location may be relative, so it is resolved against the page address.
            Uri settings = new Uri(new Uri(Page), answer.Headers.Location);
            Assert.Contains("addotherincome.aspx?add=1", await client.GetStringAsync(settings));
        }
    }

    [Fact]
    public async Task UnreadableAmountShowsTheErrorAndWritesNothing()
    {
        string html = await (await Save("add=1", "Bad", "abc", "")).Content.ReadAsStringAsync();

        // The FormatException message is shown in lbError, and Save is disabled.
        Assert.Matches("<span id=\"lbError\"[^>]*>Input string was not in a correct format", html);
        Assert.Matches("name=\"btnSave\" value=\"Save\" disabled=\"disabled\"", html);
        Assert.DoesNotContain("alert('Success.')", html);
        // The count starts at 0 from the constructor, so 0 here means no row was inserted.
        Assert.Equal("0", Sql("SELECT COUNT(*) FROM otherincometype"));
    }
}
