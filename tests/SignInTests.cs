/*
 * Checks that a wrong password keeps the browser on the sign-in page with the message, that the
 * seeded admin then signs in, and that the stored password differs from admin123.
 */
using Xunit;

public class SignInTests
{
    [Fact]
    public async Task WrongPasswordStaysAndSeededUserReachesTheMasterPage()
    {
        var browser = new Browser();
        await browser.SignIn("wrong");
        Assert.EndsWith("/frmLogin.aspx", browser.Url);
        Assert.Contains("Invalid user name or password.", browser.Html);

        await browser.SignIn();
        Assert.EndsWith("/MasterForms/frmDataTypeMaster.aspx", browser.Url);
        Assert.NotEqual("admin123", await DataTypeMasterTests.Sql("SELECT UserPassword FROM tbUser WHERE UserName = 'admin'"));
    }
}
