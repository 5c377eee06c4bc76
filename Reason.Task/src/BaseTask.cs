/*
 * Generic base for tasks that read and write one table of a Jet database file through OLE DB. The
 * connection string is built on each use from DatasetName, which starts as the last dataset path
 * and can be reassigned before the next query. Each command opens a new connection through
 * DBConnection, which stores it in the shared _connection field. The query helpers and CRUD
 * methods close whatever that field holds in their finally blocks. Subclasses map one row with
 * FillEntityDetails and may override SelectQuery and DataMigrationQuery. DataMigrationData reads
 * from the migration dataset with the migration query.
 */
using Reason.Common;
using Reason.Model;
using Reason.Model.Extension;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;

namespace Reason.Task
{
    /// <summary>
    /// EntityType must derive from BaseEntity and have a parameterless constructor. The instance
    /// the constructor creates supplies TableName for the default select and builds DeleteData's
    /// statement.
    /// </summary>
    public abstract class BaseTask<EntityType> where EntityType : BaseEntity, new()
    {
        #region Private Declaration
        /// <summary>
        /// Holds only the connection most recently opened by DBConnection. Each new command
        /// replaces it, and the finally blocks below close the one it holds at that moment.
        /// </summary>
        internal OleDbConnection _connection = null;
        #endregion

        #region Abstract Methods
        protected abstract EntityType FillEntityDetails(OleDbDataReader dr);
        #endregion

        #region Public Property

        /// <summary>
        /// The initializer reads the configured path when the instance is created. Because
        /// ConnectionString is rebuilt each time, reassigning this field sends every later query to
        /// the other file.
        /// </summary>
        internal string DatasetName = ApplicationConfiguration.LastDatasetPath;
        #endregion
        public BaseTask()
        {
            // The entity is created from the full name of EntityType through ModelFactory and cast
            // back. It is used only for its table name and its Delete query.
            TaskEntity = (EntityType)ModelFactory.CreateObject(typeof(EntityType).FullName);
        }

        #region Private Method
        private string ConnectionString
        {
            get
            {
                // With the Jet 4.0 provider, "Mode=Share Deny None" lets other connections open
                // the same file at the same time.
                return string.Format("Provider=Microsoft.JET.OLEDB.4.0;data source={0};Mode=Share Deny None;", this.DatasetName);
            }
        }

        BaseEntity TaskEntity { get; set; }
        #endregion

        #region Virtual Property
        internal virtual string DataMigrationQuery
        {
            get
            {
                // Empty by default; tasks that migrate data override it with a query against the
                // migration dataset.
                return "";
            }
        }

        internal virtual string SelectQuery
        {
            get
            {
                // Reads every column of the entity's table with no filter. Subclasses replace this
                // to add joins and filters.
                return string.Format("SELECT * FROM {0}", TaskEntity.TableName);
            }
        }
        #endregion

        #region Common Method
        public object ExecuteStatement(string sqlQuery, params object[] values)
        {
            try
            {
                OleDbCommand _dbCommand = GetDatabaseCommand(sqlQuery);
                _dbCommand.CommandTimeout = 30;
                // Values for the ? placeholders of the query, in their order.
                foreach (object value in values)
                {
                    _dbCommand.Parameters.AddWithValue("?", value);
                }
                _dbCommand.ExecuteNonQuery();

                // Must run before the connection closes: on a new connection @@IDENTITY would no
                // longer refer to the statement just executed.
                _dbCommand.CommandText = "SELECT @@IDENTITY";
                return _dbCommand.ExecuteScalar();
            }
            finally
            {
                if (_connection.State != ConnectionState.Closed)
                {
                    _connection.Close();
                }
            }
        }

        /// <summary>
        /// The reader's connection stays open when this returns. The caller must close _connection
        /// after reading, as SelectAll and DataMigrationData do.
        /// </summary>
        internal OleDbDataReader ExecuteReader(string sqlQuery)
        {
            return GetDatabaseCommand(sqlQuery).ExecuteReader();
        }

        /// <summary>
        /// The returned schema table has one row per table in the file. The using disposes the same
        /// object that _connection holds, so the finally only closes it if it is still open.
        /// </summary>
        internal DataTable GetExistingTableList()
        {
            try
            {
                using (OleDbConnection con = DBConnection())
                {
                    return con.GetSchema("tables");
                }
            }
            finally
            {
                if (_connection.State == ConnectionState.Open)
                {
                    _connection.Close();
                }
            }
        }

        OleDbCommand GetDatabaseCommand(string sqlQuery)
        {
            OleDbConnection con = DBConnection();
            return new OleDbCommand(sqlQuery, con) { CommandTimeout = 30 };
        }
        /// <summary>
        /// Opens the connection at once. Storing it in the field means a connection opened earlier
        /// and still open can no longer be reached through _connection.
        /// </summary>
        internal OleDbConnection DBConnection()
        {
            _connection = new OleDbConnection(ConnectionString);
            _connection.Open();
            return _connection;
        }
        #endregion

        #region Common CRUD
        /// <summary>
        /// Runs SelectQuery and maps each row through FillEntityDetails. An empty table gives an
        /// empty list.
        /// </summary>
        public List<EntityType> SelectAll()
        {
            List<EntityType> _entities = new List<EntityType>();

            try
            {
                using (OleDbDataReader _dr = ExecuteReader(SelectQuery))
                {
                    while (_dr.Read())
                    {
                        _entities.Add(FillEntityDetails(_dr));
                    }
                    _dr.Close();
                }
            }
            finally
            {
                // Closing the reader does not close its connection, so it is closed here, also
                // when a row fails to fill.
                _connection.Close();
            }

            return _entities;
        }

        public long InsertData(EntityType entity)
        {
            try
            {
                string _insertQuery = entity.Insert();

                if (!string.IsNullOrWhiteSpace(_insertQuery))
                {
                    return System.Convert.ToInt64(ExecuteStatement(_insertQuery));
                }
                return 0;
            }
            finally
            {
                // _connection is still null when an empty query left the database untouched.
                if (_connection != null && _connection.State == ConnectionState.Open)
                {
                    _connection.Close();
                }
            }
        }

        /// <summary>
        /// No parameters are bound here, so any values in whereCondition must already be written
        /// into its text.
        /// </summary>
        public void UpdateData(EntityType entity, string whereCondition)
        {
            try
            {
                string _updateQuery = entity.Update(whereCondition);

                if (!string.IsNullOrWhiteSpace(_updateQuery))
                {
                    ExecuteStatement(_updateQuery);
                }
            }
            finally
            {
                if (_connection != null && _connection.State == ConnectionState.Open)
                {
                    _connection.Close();
                }
            }
        }

        /// <summary>
        /// The DELETE is built from the entity made in the constructor, not from a passed entity.
        /// The values bind, in order, to the ? placeholders in whereCondition.
        /// </summary>
        public void DeleteData(string whereCondition, params object[] values)
        {
            try
            {
                string _DeleteQuery = TaskEntity.Delete(whereCondition);

                if (!string.IsNullOrWhiteSpace(_DeleteQuery))
                {
                    ExecuteStatement(_DeleteQuery, values);
                }
            }
            finally
            {
                if (_connection.State == ConnectionState.Open)
                {
                    _connection.Close();
                }
            }
        }
        #endregion

        /// <summary>
        /// Switches DatasetName to the migration file for the rest of this instance's life.
        /// MigrateData methods set it back to LastDatasetPath before inserting.
        /// </summary>
        internal List<EntityType> DataMigrationData()
        {
            this.DatasetName = ApplicationConfiguration.MigrationDatasetPath;

            List<EntityType> _entities = new List<EntityType>();

            try
            {
                using (OleDbDataReader _dr = ExecuteReader(this.DataMigrationQuery))
                {
                    while (_dr.Read())
                    {
                        _entities.Add(FillEntityDetails(_dr));
                    }
                    _dr.Close();
                }
            }
            finally
            {
                _connection.Close();
            }

            return _entities;
        }
    }
}
