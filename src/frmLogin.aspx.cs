using System;
using System.Data;

public partial class frmLogin : System.Web.UI.Page
{
    private AccessDB dbobj = new AccessDB();

    protected void btnLogin_Click(object sender, EventArgs e)
    {
        DataSet dsetUser;
        try
        {
            dbobj.dbManager.Open();
            dbobj.dbManager.CreateParameters(2);
            dbobj.dbManager.AddParameters(0, "@UserName", txtUserName.Text.Trim(), ParameterDirection.Input, 0);
            dbobj.dbManager.AddParameters(1, "@UserPassword", txtPassword.Text, ParameterDirection.Input, 0);
            dsetUser = dbobj.dbManager.ExecuteDataSet(CommandType.Text, "SELECT UserId, UserRole FROM tbUser WHERE UserName = @UserName AND UserPassword = @UserPassword");
        }
        finally
        {
            dbobj.dbManager.Dispose();
        }

        if (dsetUser.Tables[0].Rows.Count == 0)
        {
            lblMessage.Text = "Invalid user name or password.";
            return;
        }
        Session["UserId"] = dsetUser.Tables[0].Rows[0]["UserId"];
        Session["UserRole"] = dsetUser.Tables[0].Rows[0]["UserRole"];
        Response.Redirect("~/MasterForms/frmDataTypeMaster.aspx");
    }
}
