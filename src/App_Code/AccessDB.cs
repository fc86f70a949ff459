/*
 * Gives each instance its own DBManager built from the ConnectionString setting.
 */
using System.Configuration;

public class AccessDB
{
    public DBManager dbManager = new DBManager(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);
}
