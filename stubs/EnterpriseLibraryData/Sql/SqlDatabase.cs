// Stand-in for Microsoft.Practices.EnterpriseLibrary.Data.Sql.SqlDatabase (EnterpriseLibrary.Data
// is not served by NuGet): a Database over System.Data.SqlClient.
using System.Data.Common;
using System.Data.SqlClient;

namespace Microsoft.Practices.EnterpriseLibrary.Data.Sql
{
    public class SqlDatabase : Database
    {
        public SqlDatabase(string connectionString)
            : base(connectionString)
        {
        }

        protected override DbConnection CreateConnection()
        {
            return new SqlConnection(ConnectionString);
        }

        protected override DbCommand CreateCommand()
        {
            return new SqlCommand();
        }

        /// <summary>
        /// SQL Server names parameters with "@": "ReturnVal" is read back as "@ReturnVal".
        /// </summary>
        public override string BuildParameterName(string name)
        {
            if (name != null && name.Length > 0 && name[0] != '@')
            {
                return "@" + name;
            }
            return name;
        }
    }
}
