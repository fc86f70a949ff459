/*
 * Wraps one MySQL connection and one parameter array for a run of commands: Open creates the
 * connection if needed and opens it, CreateParameters and AddParameters fill the array, and each
 * Execute call builds a command that carries that array. The array persists between commands, so
 * callers set it afresh before each one. Dispose drops the connection, and a later Open then
 * starts a new one.
 */
using System;
using System.Data;
using MySqlConnector;

public class DBManager : IDisposable
{
    private string connectionString;
    private MySqlConnection connection;
    private MySqlParameter[] parameters;

    public DBManager(string connectionString)
    {
        this.connectionString = connectionString;
    }

    public MySqlParameter[] Parameters
    {
        get { return parameters; }
    }

    public void Open()
    {
        if (connection == null)
        {
            connection = new MySqlConnection(connectionString);
        }
        if (connection.State != ConnectionState.Open)
        {
            connection.Open();
        }
    }

    /// <summary>
    /// Replaces the whole array, so parameters from an earlier command are dropped; paramsCount
    /// fixes how many AddParameters indices are valid.
    /// </summary>
    public void CreateParameters(int paramsCount)
    {
        parameters = new MySqlParameter[paramsCount];
    }

    public void AddParameters(int index, string paramName, object objValue, ParameterDirection direction, int size)
    {
        parameters[index] = new MySqlParameter(paramName, objValue);
        parameters[index].Direction = direction;
        parameters[index].Size = size;
    }

    private MySqlCommand CreateCommand(CommandType commandType, string commandText)
    {
        MySqlCommand command = new MySqlCommand(commandText, connection);
        command.CommandType = commandType;
        command.Parameters.AddRange(parameters);
        return command;
    }

    public int ExecuteNonQuery(CommandType commandType, string commandText)
    {
        return CreateCommand(commandType, commandText).ExecuteNonQuery();
    }

    public DataSet ExecuteDataSet(CommandType commandType, string commandText)
    {
        DataSet dataSet = new DataSet();
        new MySqlDataAdapter(CreateCommand(commandType, commandText)).Fill(dataSet);
        return dataSet;
    }

    // Commits what a procedure left open; without an open transaction COMMIT changes nothing.
    public void CommitTransaction()
    {
        new MySqlCommand("COMMIT", connection).ExecuteNonQuery();
    }

    public void Dispose()
    {
        if (connection != null)
        {
            connection.Dispose();
            // Setting the field to null is what lets Open build a fresh connection after a
            // dispose.
            connection = null;
        }
    }
}
