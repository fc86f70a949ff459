/*
 * Get and Post both pass the response to Read, which records where the request ended up and the
 * returned HTML; Post needs that HTML from an earlier call to build its form.
 */
using System.Net;
using System.Text.RegularExpressions;

// Drives the served site as a browser does: keeps the session cookie and posts the form's hidden fields back.
public class Browser
{
    private readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() })
    {
        BaseAddress = new Uri("http://127.0.0.1:8080/")
    };

    public string Url { get; private set; }
    public string Html { get; private set; }

    public async Task Get(string path)
    {
        await Read(await client.GetAsync(path));
    }

    public async Task Post(Dictionary<string, string> fields)
    {
        var form = new Dictionary<string, string>();
        // Matches hidden inputs such as the view state, with attributes in the order type, name,
        // id, value; values are HTML-decoded back to what a browser would send.
        foreach (Match hidden in Regex.Matches(Html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
        {
            form[hidden.Groups[1].Value] = WebUtility.HtmlDecode(hidden.Groups[2].Value);
        }
        foreach (var field in fields)
        {
            // Given fields are set after the hidden ones, so a caller can override one such as
            // __EVENTTARGET.
            form[field.Key] = field.Value;
        }
        await Read(await client.PostAsync(Url, new FormUrlEncodedContent(form)));
    }

    public async Task SignIn(string password = "admin123")
    {
        await Get("frmLogin.aspx");
        await Post(new() { ["txtUserName"] = "admin", ["txtPassword"] = password, ["btnLogin"] = "Sign in" });
    }

    private async Task Read(HttpResponseMessage response)
    {
        // This is the request URI after any redirect, so a later post goes back to the page
        // actually shown.
        Url = response.RequestMessage.RequestUri.ToString();
        Html = await response.Content.ReadAsStringAsync();
    }
}
