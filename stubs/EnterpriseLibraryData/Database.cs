// Stand-in for Microsoft.Practices.EnterpriseLibrary.Data.Database (EnterpriseLibrary.Data is not
// served by NuGet). Only the members that this repository calls, written from their callers.
using System.Data;
using System.Data.Common;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    /// <summary>
    /// A database reached through one connection string. Each call opens its own connection; a
    /// reader keeps it open until the reader is closed.
    /// </summary>
    public abstract class Database
    {
        private readonly string connectionString;

        /// <summary>
        /// The library's Database constructor also takes a DbProviderFactory and makes connections
        /// and commands through it; this stub keeps only the connection string and leaves both to
        /// subclasses.
        /// </summary>
        protected Database(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public string ConnectionString
        {
            get { return connectionString; }
        }

        /// <summary>
        /// The library's CreateConnection is public and virtual; in this stub it is protected and
        /// abstract, so code outside a subclass cannot get a connection from it.
        /// </summary>
        protected abstract DbConnection CreateConnection();

        protected abstract DbCommand CreateCommand();

        /// <summary>
        /// Name under which a parameter is added to a command: the provider's prefix is put in front
        /// of the name the caller gives.
        /// </summary>
        public abstract string BuildParameterName(string name);

        public DbCommand GetStoredProcCommand(string storedProcedureName)
        {
            DbCommand command = CreateCommand();
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = storedProcedureName;
            return command;
        }

        public DbCommand GetSqlStringCommand(string query)
        {
            DbCommand command = CreateCommand();
            command.CommandType = CommandType.Text;
            command.CommandText = query;
            return command;
        }

        public void AddInParameter(DbCommand command, string name, DbType dbType, object value)
        {
            AddParameter(command, name, dbType, ParameterDirection.Input, null, DataRowVersion.Default, value);
        }

        public void AddParameter(DbCommand command, string name, DbType dbType, ParameterDirection direction,
            string sourceColumn, DataRowVersion sourceVersion, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = BuildParameterName(name);
            parameter.DbType = dbType;
            parameter.Direction = direction;
            parameter.SourceColumn = sourceColumn ?? string.Empty;
            parameter.SourceVersion = sourceVersion;
            parameter.Value = value ?? System.DBNull.Value;
            command.Parameters.Add(parameter);
        }

        public int ExecuteNonQuery(DbCommand command)
        {
            using (DbConnection connection = CreateConnection())
            {
                connection.Open();
                command.Connection = connection;
                return command.ExecuteNonQuery();
            }
        }

        public object ExecuteScalar(DbCommand command)
        {
            using (DbConnection connection = CreateConnection())
            {
                connection.Open();
                command.Connection = connection;
                return command.ExecuteScalar();
            }
        }

        public IDataReader ExecuteReader(DbCommand command)
        {
            DbConnection connection = CreateConnection();
            try
            {
                connection.Open();
                command.Connection = connection;
                return command.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                connection.Dispose();
                throw;
            }
        }

        public IDataReader ExecuteReader(CommandType commandType, string commandText)
        {
            DbCommand command = CreateCommand();
            command.CommandType = commandType;
            command.CommandText = commandText;
            return ExecuteReader(command);
        }

        public int ExecuteNonQuery(CommandType commandType, string commandText)
        {
            DbCommand command = CreateCommand();
            command.CommandType = commandType;
            command.CommandText = commandText;
            return ExecuteNonQuery(command);
        }

        public object ExecuteScalar(CommandType commandType, string commandText)
        {
            DbCommand command = CreateCommand();
            command.CommandType = commandType;
            command.CommandText = commandText;
            return ExecuteScalar(command);
        }
    }
}
