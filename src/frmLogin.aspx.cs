/*
 * Signs a user in by looking up the row for the trimmed user name and checking the typed password
 * against the stored salted hash. On success it puts UserId and UserRole in the session and goes
 * to the data type master page. An unknown name and a wrong password give the same message.
 */
using System;
using System.Data;
using System.Security.Cryptography;

public partial class frmLogin : System.Web.UI.Page
{
    private AccessDB dbobj = new AccessDB();

    protected void btnLogin_Click(object sender, EventArgs e)
    {
        DataSet dsetUser;
        try
        {
            dbobj.dbManager.Open();
            dbobj.dbManager.CreateParameters(1);
            dbobj.dbManager.AddParameters(0, "@UserName", txtUserName.Text.Trim(), ParameterDirection.Input, 0);
            dsetUser = dbobj.dbManager.ExecuteDataSet(CommandType.Text, "SELECT UserId, UserRole, UserPassword FROM tbUser WHERE UserName = @UserName");
        }
        finally
        {
            dbobj.dbManager.Dispose();
        }

        // The row count is checked first, so Rows[0] is read only when the name exists.
        if (dsetUser.Tables[0].Rows.Count == 0 || !PasswordMatches(txtPassword.Text, dsetUser.Tables[0].Rows[0]["UserPassword"].ToString()))
        {
            lblMessage.Text = "Invalid user name or password.";
            return;
        }
        Session["UserId"] = dsetUser.Tables[0].Rows[0]["UserId"];
        Session["UserRole"] = dsetUser.Tables[0].Rows[0]["UserRole"];
        Response.Redirect("~/MasterForms/frmDataTypeMaster.aspx");
    }

    // UserPassword holds the salt and the PBKDF2-SHA256 hash of the password, both Base64, as salt:hash.
    private static bool PasswordMatches(string password, string stored)
    {
        string[] saltAndHash = stored.Split(':');
        // PBKDF2 with SHA-256 and 10000 iterations gives 32 bytes, and their Base64 is compared
        // with the stored hash text.
        byte[] hash = new Rfc2898DeriveBytes(password, Convert.FromBase64String(saltAndHash[0]), 10000, HashAlgorithmName.SHA256).GetBytes(32);
        return Convert.ToBase64String(hash) == saltAndHash[1];
    }
}
