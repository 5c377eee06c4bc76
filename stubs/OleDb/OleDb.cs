// Stand-in for System.Data.OleDb with the Jet engine, which this machine does not have (Mono's own
// OleDb throws in the OleDbConnection constructor). Built only off Windows (see Reason.Task.csproj):
// it holds just the members the task code calls and hands the work to SQLite through Mono.Data.Sqlite,
// so a dataset file here is an SQLite file. The Jet SQL the tasks write is translated in JetSql.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    /// <summary>
    /// Opens the file named by "data source" in the Jet connection string; like Jet it fails when
    /// the file is missing instead of creating it.
    /// </summary>
    internal class OleDbConnection : IDisposable
    {
        internal readonly SqliteConnection Sqlite;

        static OleDbConnection()
        {
            JetSql.RegisterFunctions();
        }

        public OleDbConnection(string connectionString)
        {
            var jet = new DbConnectionStringBuilder { ConnectionString = connectionString };
            Sqlite = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = (string)jet["data source"], FailIfMissing = true }.ToString());
        }

        public ConnectionState State => Sqlite.State;

        public void Open() => Sqlite.Open();

        public void Close() => Sqlite.Close();

        public void Dispose() => Sqlite.Dispose();

        public DataTable GetSchema(string collectionName) => Sqlite.GetSchema(collectionName);
    }

    internal class OleDbCommand
    {
        readonly OleDbConnection _connection;

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            CommandText = commandText;
            _connection = connection;
        }

        public string CommandText { get; set; }

        public int CommandTimeout { get; set; }

        public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

        public int ExecuteNonQuery()
        {
            using (SqliteCommand command = Prepare())
                return command.ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            using (SqliteCommand command = Prepare())
                return command.ExecuteScalar();
        }

        public OleDbDataReader ExecuteReader() => new OleDbDataReader(Prepare());

        SqliteCommand Prepare()
        {
            var command = new SqliteCommand(JetSql.ToSqlite(CommandText), _connection.Sqlite) { CommandTimeout = CommandTimeout };
            foreach (object value in Parameters)
                command.Parameters.Add(new SqliteParameter { Value = value });
            return command;
        }
    }

    /// <summary>
    /// Jet parameters are positional (?), so only their values, in order, are kept.
    /// </summary>
    internal class OleDbParameterCollection : System.Collections.Generic.List<object>
    {
        public void AddWithValue(string parameterName, object value) => Add(value);
    }

    /// <summary>
    /// Public because the tasks' public FillEntityDetails and GetDataReadValue take it.
    /// </summary>
    public class OleDbDataReader : IDisposable
    {
        readonly SqliteCommand _command;
        readonly SqliteDataReader _reader;

        internal OleDbDataReader(SqliteCommand command)
        {
            _command = command;
            _reader = command.ExecuteReader();
        }

        public object this[string name] => _reader[name];

        public bool Read() => _reader.Read();

        public DataTable GetSchemaTable() => _reader.GetSchemaTable();

        public void Close()
        {
            _reader.Close();
            _command.Dispose();
        }

        public void Dispose() => Close();
    }
}
