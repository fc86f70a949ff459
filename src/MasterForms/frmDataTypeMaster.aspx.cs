/*
 * Lists, adds, edits and deletes data type records on a web page. Every database call goes through
 * the stored procedure sp_tbDataType, and the @flag value picks the action: 1 to save, 2 to list,
 * 3 to fetch one record, 4 to update and 5 to delete. Each call builds the same seven parameters,
 * then reads output parameters 3 to 5 (result code, record id, operation text). The id and
 * operation text are passed on to the audit log. The grid's "View" command stores the chosen id in
 * ViewState and fills the edit popup, the update handler reads that id back, and each successful
 * change rebinds the grid.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class MasterForms_frmDataTypeMaster : System.Web.UI.Page
{

  
 /// <summary>
 /// Shared database helper. Each operation opens dbManager and builds a fresh parameter set on it
 /// before executing.
 /// </summary>
 private AccessDB dbobj = new AccessDB();
 /// <summary>
 /// Operation text from output parameter 5. It is replaced only when that output is non-empty, so
 /// otherwise it keeps the value from an earlier call in the same request, such as an earlier row
 /// in the delete loop.
 /// </summary>
 private string stroperation = "";
 /// <summary>
 /// Record id from output parameter 4. Like stroperation, it is overwritten only when the output is
 /// non-empty, and it is then passed to Insert_AuditData.
 /// </summary>
 private int newDataTypeid;

    /// <summary>
    /// Turns away requests without a usable session, then binds the grid on first load only, so
    /// postbacks keep their grid state and sort toggle.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // An empty session means no login has stored anything, so the user is sent to the login
        // page. Response.Redirect ends the current response by default, so nothing below runs.
        if (Session.Count == 0)
        {
            Response.Redirect("~/frmLogin.aspx");
        }

        // A session can hold other keys, so both UserId and UserRole are also checked. The audit
        // calls later convert UserId to an int.
        if (Session["UserId"] == null || Session["UserRole"] == null)
        {
            Response.Redirect("~/frmLogin.aspx");
        }

        if (!Page.IsPostBack)
        {
            // Starts the sort toggle blank, so the first read of sortOrder returns "desc".
            this.ViewState["sortOrder"] = "";
            BindDataTypeData("", "");
            ViewState["DataTypeId"] = "";
        }
    }

    /// <summary>
    /// Loads all records with flag 2 and binds them to the grid. The rows are sorted only when
    /// sortExp is non-empty, and sortDir is ignored otherwise. For example, sortExp "DataTypeNm"
    /// with sortDir "desc" sets the view's Sort to "DataTypeNm desc".
    /// </summary>
    private void BindDataTypeData(string sortExp, string sortDir)
    {
        try
        {
            // Clears the grid first, so a failed or empty query leaves no stale rows on screen.
            gdvDataTypes.DataSource = null;
            gdvDataTypes.DataBind();

            DataSet dsetShowData;
            dbobj.dbManager.Open();
            dbobj.dbManager.CreateParameters(7);
            // For a listing, only @flag matters to this page. The name, id and description values
            // are placeholders so that all seven parameters exist.
            dbobj.dbManager.AddParameters(0, "@flag", 2, ParameterDirection.Input, 0);
            dbobj.dbManager.AddParameters(1, "@DataTypeId", 0, ParameterDirection.Input, 0);
            dbobj.dbManager.AddParameters(2, "@DataTypeNm", "temp", ParameterDirection.Input, 0);
            // Output parameters 3 to 5 are declared with size 150 and a placeholder value. The
            // other handlers read them back by index after the procedure runs.
            dbobj.dbManager.AddParameters(3, "@ResultId", "inoutparam", ParameterDirection.Output, 150);
            dbobj.dbManager.AddParameters(4, "@OutParaID", "inoutparam", ParameterDirection.Output , 150);
            dbobj.dbManager.AddParameters(5, "@OutParaTable", "inoutparam", ParameterDirection.Output , 150);
            dbobj.dbManager.AddParameters(6, "@DataTypeDescription", "", ParameterDirection.Input, 0);
            dsetShowData = dbobj.dbManager.ExecuteDataSet(CommandType.StoredProcedure, "sp_tbDataType");
            // lblMsg is shown whenever no table or no rows come back, and hidden only after a
            // successful bind.
            if (dsetShowData.Tables.Count != 0)
            {
                if (dsetShowData.Tables[0].Rows.Count > 0)
                {
                    DataView myDataView = dsetShowData.Tables[0].DefaultView;

                    if (sortExp != string.Empty)
                    {
                        myDataView.Sort = string.Format("{0} {1}", sortExp, sortDir);
                    }

                    gdvDataTypes.DataSource = myDataView;
                    gdvDataTypes.DataBind();                   
                    lblMsg.Visible = false;
                }
                else
                {
                    lblMsg.Visible = true;
                }
            }
            else
            {
                lblMsg.Visible = true;
            }
        }
        catch (Exception)
        {
           
        }
        finally
        {
            // Clears the id of the record being edited on every rebind, so a later update runs
            // with an empty id (which converts to 0) unless View is clicked again first.
            ViewState["DataTypeId"] = "";
            
            dbobj.dbManager.Dispose();
        }
    }

    /// <summary>
    /// Reading this property flips the stored direction and returns the new one. The sequence runs
    /// "" then "desc", then "asc", then "desc" again. Because of this, every call site flips the
    /// state, including the rebinds below that pass an empty sort expression and so apply no sort.
    /// </summary>
    public string sortOrder
    {
        get
        {
            if (ViewState["sortOrder"].ToString() == "desc")
            {
                ViewState["sortOrder"] = "asc";
            }
            else
            {
                ViewState["sortOrder"] = "desc";
            }

            return ViewState["sortOrder"].ToString();
        }
        set
        {
            ViewState["sortOrder"] = value;
        }
    }

    /// <summary>
    /// Deletes each checked grid row with its own flag 5 call. Names of rows the procedure refuses
    /// (result code other than "0") are collected into a comma list, so one alert can report all of
    /// them. For example, refusals on "Int" and "Text" give "Cannot Delete Int,Text Data Type
    /// Because It is in used".
    /// </summary>
    protected void btnDeleteDataType_Click(object sender, EventArgs e)
    {
        CheckBox chkbx;
        int intDataTypeId = 0;
        string NotDeletedDT = "";
        string strMessage = string.Empty;
        string MessageText = string.Empty;
        foreach (GridViewRow row in gdvDataTypes.Rows)
        {
            // Reads the checkbox named "Chk" from each row, the same checkbox that
            // gdvDataTypes_RowCreated wires to the client-side ChildClick script.
            chkbx = (CheckBox)row.FindControl("Chk");

            if (chkbx.Checked)
            {
                // The id comes from the grid's DataKeys at this row's index, not from a visible
                // cell.
                intDataTypeId = Convert.ToInt32(gdvDataTypes.DataKeys[row.RowIndex].Value.ToString());
                try
                {
                    dbobj.dbManager.Open();
                    dbobj.dbManager.CreateParameters(7);
                    dbobj.dbManager.AddParameters(0, "@flag", 5, ParameterDirection.Input, 0);
                    dbobj.dbManager.AddParameters(1, "@DataTypeId", intDataTypeId, ParameterDirection.Input, 0);
                    dbobj.dbManager.AddParameters(2, "@DataTypeNm", "temp", ParameterDirection.Input, 0);
                    dbobj.dbManager.AddParameters(3, "@ResultId", "inoutparam", ParameterDirection.Output, 150);
                    dbobj.dbManager.AddParameters(4, "@OutParaID", "inoutparam", ParameterDirection.Output , 150);
                    dbobj.dbManager.AddParameters(5, "@OutParaTable", "inoutparam", ParameterDirection.Output , 150);                    
                    dbobj.dbManager.AddParameters(6, "@DataTypeDescription", "", ParameterDirection.Input, 0);
                    dbobj.dbManager.ExecuteNonQuery(CommandType.StoredProcedure, "sp_tbDataType");

                    // For delete, success is result code "0", whereas save and update treat "1" as
                    // success.
                    if (dbobj.dbManager.Parameters[3].Value.ToString().Trim() == "0")
                    {
                        if (dbobj.dbManager.Parameters[4].Value.ToString().Trim() != "")
                        {
                            newDataTypeid = Convert.ToInt32(dbobj.dbManager.Parameters[4].Value.ToString().Trim());
                        }

                        if (dbobj.dbManager.Parameters[5].Value.ToString().Trim() != "")
                        {
                            stroperation = dbobj.dbManager.Parameters[5].Value.ToString().Trim();
                        }

                        clsFunction objFunction = new clsFunction();
                        DateTime currentTime = DateTime.Now;
                        // The audit timestamp is a month/day/two-digit-year string with 24-hour
                        // time, built from server local time.
                        String strDate = currentTime.ToString("MM/dd/yy HH:mm");
                        objFunction.Insert_AuditData(Convert.ToInt32(Session["UserId"]), strDate, Convert.ToInt32(clsFunction.eActionCategory.OtherItems), newDataTypeid, stroperation, Convert.ToInt32(clsFunction.eActionComment.Deleted), "Deleted");

                    }

                    else
                    {
                        if (NotDeletedDT == "")
                        {
                            // The row's link button text serves as the record name in the refusal
                            // message.
                            NotDeletedDT = ((LinkButton)row.FindControl("lnkbtnDataTypeName")).Text;
                           
                        }
                        else
                        {
                            NotDeletedDT = NotDeletedDT + "," + ((LinkButton)row.FindControl("lnkbtnDataTypeName")).Text;
                        }                       
                    }
                    
                }
                catch (Exception)
                {
                    // An exception for one row registers its own alert and the loop goes on with
                    // the next checked row.
                    strMessage = "Can not delete this DataType. Because it is in use.";
                    MessageText = "<script language=\"javascript\">alert('" + strMessage + "'); </script>";
                    System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, typeof(System.Web.UI.Page), "UserMessage", MessageText, false);
                }
            }
        }
        // NotDeletedDT stays empty when every checked row succeeded, and also when no row was
        // checked, so both cases show the success text.
        if (NotDeletedDT == "")
        {
            strMessage = "DataType Deleted  Successfully. ";
        }
        else
        {
             strMessage = "Cannot Delete " + NotDeletedDT + " Data Type Because It is in used";
        }

        // The message is JavaScript-encoded because it can contain record names from the grid, and
        // a quote in a name would otherwise break the alert string.
        MessageText = "<script language=\"javascript\">alert('" + HttpUtility.JavaScriptStringEncode(strMessage) + "'); </script>";
        System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, typeof(System.Web.UI.Page), "UserMessage", MessageText, false);
        BindDataTypeData("", sortOrder);
    }

    /// <summary>
    /// Loads one record with flag 3 into the edit popup's text boxes. If no row comes back, or the
    /// call throws, the boxes keep whatever they held before.
    /// </summary>
    private void GetDataTypeDetails(int DataTypeId)
    {
        try
        {
            DataSet dsetShowData;
            dbobj.dbManager.Open();
            dbobj.dbManager.CreateParameters(7);
            dbobj.dbManager.AddParameters(0, "@flag", 3, ParameterDirection.Input, 0);
            dbobj.dbManager.AddParameters(1, "@DataTypeId", DataTypeId, ParameterDirection.Input, 0);
            dbobj.dbManager.AddParameters(2, "@DataTypeNm", "", ParameterDirection.Input, 0);
            dbobj.dbManager.AddParameters(3, "@ResultId", "inoutparam", ParameterDirection.Output, 150);
            dbobj.dbManager.AddParameters(4, "@OutParaID", "inoutparam", ParameterDirection.Output , 150);
            dbobj.dbManager.AddParameters(5, "@OutParaTable", "inoutparam", ParameterDirection.Output , 150);
            dbobj.dbManager.AddParameters(6, "@DataTypeDescription", "", ParameterDirection.Input, 0);
            dsetShowData = dbobj.dbManager.ExecuteDataSet(CommandType.StoredProcedure, "sp_tbDataType");
            if (dsetShowData.Tables.Count != 0 && dsetShowData.Tables[0].Rows.Count != 0)
            {
                txtUpdateDataType.Text = Convert.ToString(dsetShowData.Tables[0].Rows[0]["DataTypeNm"]).Trim();
                txtUpdateDesc.Text = Convert.ToString(dsetShowData.Tables[0].Rows[0]["DataTypeDescription"]).Trim();
            }
        }
        catch (Exception)
        {
           
        }
        finally
        {
           
            dbobj.dbManager.Dispose();
        }
    }

    /// <summary>
    /// Button handler that passes straight to fnSaveDataType.
    /// </summary>
    protected void btnSaveDataType_Click(object sender, EventArgs e)
    {
        fnSaveDataType();
    }

    /// <summary>
    /// Inserts the name and description from the add form with flag 1. Result code "1" means saved:
    /// the change is audited, both panels are hidden and the grid is rebound. Code "2" means the
    /// name already exists and gets its own alert. Any other code shows no message.
    /// </summary>
    private void fnSaveDataType()
    {
        string strMessage = string.Empty;
        string MessageText = string.Empty;

        try
        {
            dbobj.dbManager.Open();
            dbobj.dbManager.CreateParameters(7);
            dbobj.dbManager.AddParameters(0, "@flag", 1, ParameterDirection.Input, 0);
            dbobj.dbManager.AddParameters(1, "@DataTypeId", 0, ParameterDirection.Input, 0);
            // Both inputs are trimmed before sending, so names differing only in leading or
            // trailing spaces go to the procedure as the same value.
            dbobj.dbManager.AddParameters(2, "@DataTypeNm", txtDataType.Text.Trim(), ParameterDirection.Input, 0);
            dbobj.dbManager.AddParameters(3, "@ResultId", "inoutparam", ParameterDirection.Output, 150);
            dbobj.dbManager.AddParameters(4, "@OutParaID", "inoutparam", ParameterDirection.Output, 150);
            dbobj.dbManager.AddParameters(5, "@OutParaTable", "inoutparam", ParameterDirection.Output, 150);
            dbobj.dbManager.AddParameters(6, "@DataTypeDescription", txtDescription.Text.Trim(), ParameterDirection.Input, 0);
            dbobj.dbManager.ExecuteNonQuery(CommandType.StoredProcedure, "sp_tbDataType");

            if (dbobj.dbManager.Parameters[3].Value.ToString().Trim() == "1")
            {
                if (dbobj.dbManager.Parameters[4].Value.ToString().Trim() != "")
                {
                    newDataTypeid = Convert.ToInt32(dbobj.dbManager.Parameters[4].Value.ToString().Trim());
                }

                if (dbobj.dbManager.Parameters[5].Value.ToString().Trim() != "")
                {
                    stroperation = dbobj.dbManager.Parameters[5].Value.ToString().Trim();
                }

                clsFunction objFunction = new clsFunction();
                DateTime currentTime = DateTime.Now;
                String strDate = currentTime.ToString("MM/dd/yy HH:mm");
                objFunction.Insert_AuditData(Convert.ToInt32(Session["UserId"]), strDate, Convert.ToInt32(clsFunction.eActionCategory.DataTypes ), newDataTypeid, stroperation, Convert.ToInt32(clsFunction.eActionComment.New), "Received");
                pnlNewDataType.Style.Add("display", "none");
                pnlUpdateDataType.Style.Add("display", "none");

                strMessage = "Record Saved Successfully. ";
                MessageText = "<script language=\"javascript\">alert('" + strMessage + "'); </script>";
                System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, typeof(System.Web.UI.Page), "UserMessage", MessageText, false);
                BindDataTypeData("", sortOrder);
               
            }
            else if (dbobj.dbManager.Parameters[3].Value.ToString().Trim() == "2")
            {
                pnlNewDataType.Style.Add("display", "none");
                pnlUpdateDataType.Style.Add("display", "none");
                strMessage = "DataType Already Exist! ";
                MessageText = "<script language=\"javascript\">alert('" + strMessage + "');</script>";
                System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, typeof(System.Web.UI.Page), "UserMessage", MessageText, false);
            }
            // The save and cancel buttons are shown again on every non-exception path, whatever
            // the result code.
            btnCancel.Style.Add("Display", "");
            btnSaveDataType.Style.Add("Display", "");
        }
        catch (Exception)
        {
            strMessage = "Record Not Saved. ";
            MessageText = "<script language=\"javascript\">alert('" + strMessage + "'); </script>";
            System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, typeof(System.Web.UI.Page), "UserMessage", MessageText, false);
        }
        finally
        {
            // The add form is cleared in finally, so its inputs are emptied after a success, a
            // duplicate or an exception alike.
            txtDataType.Text = string.Empty;
            txtDescription.Text = string.Empty;
        }
    }
    /// <summary>
    /// Button handler that passes straight to fnUpdateDataType.
    /// </summary>
    protected void btnUpdateDataType_Click(object sender, EventArgs e)
    {
        fnUpdateDataType();
    }

    /// <summary>
    /// Updates the record whose id View stored in ViewState, using flag 4 and the popup's text
    /// boxes. Only result code "1" is audited, has its stored id cleared and is committed, followed
    /// by hidden panels and a rebind. Other codes change nothing on screen except re-showing the
    /// buttons.
    /// </summary>
    private void fnUpdateDataType()
    {
        try
        {           
            dbobj.dbManager.Open();
            dbobj.dbManager.CreateParameters(7);
            dbobj.dbManager.AddParameters(0, "@flag", 4, ParameterDirection.Input, 0);
            // Convert.ToInt32 turns the empty string that BindDataTypeData or Page_Load leaves in
            // ViewState into 0. So this relies on View having stored an id with no rebind in
            // between.
            dbobj.dbManager.AddParameters(1, "@DataTypeId", Convert.ToInt32(ViewState["DataTypeId"]), ParameterDirection.Input, 0);
            dbobj.dbManager.AddParameters(2, "@DataTypeNm", txtUpdateDataType.Text.Trim(), ParameterDirection.Input, 0);
            dbobj.dbManager.AddParameters(3, "@ResultId", "inoutparam", ParameterDirection.Output, 150);
            dbobj.dbManager.AddParameters(4, "@OutParaID", "inoutparam", ParameterDirection.Output, 150);
            dbobj.dbManager.AddParameters(5, "@OutParaTable", "inoutparam", ParameterDirection.Output, 150);
            dbobj.dbManager.AddParameters(6, "@DataTypeDescription", txtUpdateDesc.Text.Trim(), ParameterDirection.Input, 0);
            dbobj.dbManager.ExecuteNonQuery(CommandType.StoredProcedure, "sp_tbDataType");

            string strMessage = string.Empty;
            string MessageText = string.Empty;
            if (dbobj.dbManager.Parameters[3].Value.ToString().Trim() == "1")
            {
                if (dbobj.dbManager.Parameters[4].Value.ToString().Trim() != "")
                {
                    newDataTypeid = Convert.ToInt32(dbobj.dbManager.Parameters[4].Value.ToString().Trim());
                }

                if (dbobj.dbManager.Parameters[5].Value.ToString().Trim() != "")
                {
                    stroperation = dbobj.dbManager.Parameters[5].Value.ToString().Trim();
                }

                clsFunction objFunction = new clsFunction();
                DateTime currentTime = DateTime.Now;
                String strDate = currentTime.ToString("MM/dd/yy HH:mm");
                objFunction.Insert_AuditData(Convert.ToInt32(Session["UserId"]), strDate, Convert.ToInt32(clsFunction.eActionCategory.Location), newDataTypeid, stroperation, Convert.ToInt32(clsFunction.eActionComment.Update), "Received");
                ViewState["DataTypeId"] = "";
                // CommitTransaction is called only on the success branch, after the audit row is
                // written.
                dbobj.dbManager.CommitTransaction();
                
                pnlUpdateDataType.Style.Add("display", "none");
                pnlNewDataType.Style.Add("display", "none");
              

                strMessage = "Record Updated Successfully. ";
                MessageText = "<script language=\"javascript\">alert('" + strMessage + "'); </script>";
                System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, typeof(System.Web.UI.Page), "UserMessage", MessageText, false);
                BindDataTypeData("", sortOrder);
            }
            btnUpdateCancel.Style.Add("Display", "");
            btnUpdateDataType.Style.Add("Display", "");
        }
        catch (Exception)
        {
            string strMessage = "Record Not Updated. ";
            string MessageText = "<script language=\"javascript\">alert('" + strMessage + "'); </script>";
            System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, typeof(System.Web.UI.Page), "UserMessage", MessageText, false);
        }
        finally
        {
            // The popup fields are cleared on every outcome, including failure, so a retry needs
            // View clicked again to reload them.
            txtUpdateDataType.Text = string.Empty;
            txtUpdateDesc.Text = string.Empty;           
        }
    }


    /// <summary>
    /// Only the "View" command is handled. Its argument is the record id, which is kept as a string
    /// in ViewState so that it survives the postback that fnUpdateDataType runs in.
    /// </summary>
    protected void gdvDataTypes_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        if (e.CommandName.Trim() == "View")
        {
            int intDataTypeID = Convert.ToInt32(e.CommandArgument);
            ViewState["DataTypeId"] = Convert.ToString(intDataTypeID);
          
            GetDataTypeDetails(intDataTypeID);
            // The popup is opened after its fields are filled, so it shows the fetched values.
            mdlPopupUpdateDataType.Show();
        }
    }

    /// <summary>
    /// Gives each data row's checkbox an onclick that calls ChildClick with the header "ChkAll"
    /// checkbox's client id. Only rows whose state is exactly Normal or Alternate are wired, so a
    /// row in a combined state such as Selected is skipped.
    /// </summary>
    protected void gdvDataTypes_RowCreated(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            if (e.Row.RowState == DataControlRowState.Normal || e.Row.RowState == DataControlRowState.Alternate)
            {
                CheckBox chkRow = (e.Row.Cells[1].FindControl("Chk") as CheckBox);
                // Looks up the header checkbox through HeaderRow for every data row, which relies
                // on the header row being created before the data rows.
                CheckBox chkAll = (CheckBox)gdvDataTypes.HeaderRow.FindControl("ChkAll");

                chkRow.Attributes["onclick"] = string.Format("javascript:ChildClick(this,'{0}');", chkAll.ClientID);
            }
        }
    }

    /// <summary>
    /// Applies the clicked column's sort expression with the next direction from the sortOrder
    /// toggle, so clicking again reverses the order.
    /// </summary>
    protected void gdvDataTypes_Sorting(object sender, GridViewSortEventArgs e)
    {
        BindDataTypeData(e.SortExpression, sortOrder);
    }

    /// <summary>
    /// Sets the new page and rebinds without a sort expression, so the page follows the procedure's
    /// own row order. Reading sortOrder here still flips the stored direction.
    /// </summary>
    protected void gdvDataTypes_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        gdvDataTypes.PageIndex = e.NewPageIndex;
        BindDataTypeData("", sortOrder);
    }
}
