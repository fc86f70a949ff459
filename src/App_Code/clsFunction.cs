/*
 * Writes one row to tbAuditData per call, on a connection of its own that is opened, used for one
 * INSERT and disposed in finally even when the insert fails. The two enums number from 0:
 * DataTypes and New are 0, Location and Update are 1, OtherItems and Deleted are 2. The date is
 * passed as text and stored as given.
 */
using System.Data;

public class clsFunction
{
    public enum eActionCategory { DataTypes, Location, OtherItems }

    public enum eActionComment { New, Update, Deleted }

    public void Insert_AuditData(int userId, string date, int actionCategory, int itemId, string tableName, int actionComment, string remark)
    {
        AccessDB dbobj = new AccessDB();
        try
        {
            dbobj.dbManager.Open();
            // Seven slots, one per column of the INSERT; indices 0 to 6 below fill them all.
            dbobj.dbManager.CreateParameters(7);
            dbobj.dbManager.AddParameters(0, "@UserId", userId, ParameterDirection.Input, 0);
            dbobj.dbManager.AddParameters(1, "@ActionDate", date, ParameterDirection.Input, 0);
            dbobj.dbManager.AddParameters(2, "@ActionCategory", actionCategory, ParameterDirection.Input, 0);
            dbobj.dbManager.AddParameters(3, "@ItemId", itemId, ParameterDirection.Input, 0);
            dbobj.dbManager.AddParameters(4, "@TableName", tableName, ParameterDirection.Input, 0);
            dbobj.dbManager.AddParameters(5, "@ActionComment", actionComment, ParameterDirection.Input, 0);
            dbobj.dbManager.AddParameters(6, "@Remark", remark, ParameterDirection.Input, 0);
            dbobj.dbManager.ExecuteNonQuery(CommandType.Text, "INSERT INTO tbAuditData (UserId, ActionDate, ActionCategory, ItemId, TableName, ActionComment, Remark) VALUES (@UserId, @ActionDate, @ActionCategory, @ItemId, @TableName, @ActionComment, @Remark)");
        }
        finally
        {
            dbobj.dbManager.Dispose();
        }
    }
}
