using System;
using System.Data;
using System.Data.Common;
using Ixrozo.Cyvelix.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace Ixrozo.Cyvelix.Authorization
{
    /// <summary>
    /// Rights of the current user on the application's functions
    /// </summary>
    public class RightsManager
    {
        /// <summary>
        /// Column of the rights table naming the function of each row
        /// </summary>
        public const string FunctionColumn = "Fonction";

        /// <summary>
        /// Right named rightsName on the function functionName, from the user's rights table (one
        /// row a function, one column a right)
        /// </summary>
        /// <returns>The right, or null if the function or the right is unknown</returns>
        public static string GetValue(DataTable userRights, string functionName, string rightsName)
        {
            if (userRights == null || !userRights.Columns.Contains(FunctionColumn) || !userRights.Columns.Contains(rightsName))
            {
                return null;
            }
            foreach (DataRow row in userRights.Rows)
            {
                if (string.Equals(Convert.ToString(row[FunctionColumn]), functionName, StringComparison.OrdinalIgnoreCase))
                {
                    return row.IsNull(rightsName) ? null : Convert.ToString(row[rightsName]);
                }
            }
            return null;
        }

        /// <summary>
        /// Profile of a user
        /// </summary>
        /// <returns>IDProfil, or null if the user has none</returns>
        public static int? GetProfilUser(int idUtilisateur)
        {
            Database db = DataManager.DataBaseFactory();
            DbCommand command = db.GetSqlStringCommand("SELECT IDProfil FROM Utilisateur WHERE IDUtilisateur = @IDUtilisateur");
            db.AddInParameter(command, "IDUtilisateur", DbType.Int32, idUtilisateur);
            object result = db.ExecuteScalar(command);
            if (result == null || result == DBNull.Value)
            {
                return null;
            }
            return Convert.ToInt32(result);
        }
    }
}
