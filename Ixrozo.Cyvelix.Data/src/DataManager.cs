using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Microsoft.Practices.EnterpriseLibrary.Data.Sql;

namespace Ixrozo.Cyvelix.Data
{
    /// <summary>
    /// Runs SQL against the Cyvelix database (SQL Server). Errors are left to the callers, which
    /// catch them and fall back to their defaults.
    /// </summary>
    public class DataManager
    {
        /// <summary>
        /// Database of the current connection
        /// </summary>
        public static Database DataBaseFactory()
        {
            return new SqlDatabase(ConnectionBase.ConnectionString);
        }

        /// <summary>
        /// Reader over the result; closing it closes its connection
        /// </summary>
        public static IDataReader ExecuteReader(string commandText, CommandType commandType)
        {
            return DataBaseFactory().ExecuteReader(commandType, commandText);
        }

        public static object ExecuteScalar(string commandText, CommandType commandType)
        {
            return DataBaseFactory().ExecuteScalar(commandType, commandText);
        }

        /// <summary>
        /// Number of rows changed
        /// </summary>
        public static int ExecuteNonQuery(string commandText, CommandType commandType)
        {
            return DataBaseFactory().ExecuteNonQuery(commandType, commandText);
        }
    }
}
