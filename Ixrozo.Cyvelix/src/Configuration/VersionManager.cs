namespace Ixrozo.Cyvelix.Configuration
{
    /// <summary>
    /// It's called version manager
    /// </summary>
    public class VersionManager
    {
        /// <summary>Installed application version read from the registry</summary>
        private static string versionCyvelix;
        /// <summary>
        /// Null when the registry value is missing or reading it failed, since the catch leaves the
        /// field unset; an empty string when the key exists without a "Version" value.
        /// </summary>
        public static string VersionCyvelix
        {
            get { return versionCyvelix; }
        }
        /// <summary>
        /// On appelle la version gestionnaire de classe statique
        /// </summary>
        static VersionManager()
        {
            // Runs once per process on first use of the class; a failure is only logged, so later
            // calls see a null version instead of an exception.
            try
            {
                // On recherche la clé
                versionCyvelix = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Ixrozo\\Cyvelix", 
                    "Version", "").ToString();
            }
            catch(System.Exception exc)
            {
                Cyvelix.Exception.ExceptionManager.CatchException(exc);
            }
        }
        /// <summary>
        /// On vérifie si la version Application et la version Base de donnée sont compatibles
        /// </summary>
        /// <returns>Code returned by the database, -2 if no installed version, -100 on error</returns>
        public static int IsVersionsCompatibles()
        {
            try
            {
                int versionCompatible = -2;
                // Without an installed version the stored procedure is never called, so -2 means
                // the registry had nothing, not an answer from the database.
                if(string.IsNullOrEmpty(VersionCyvelix))
                {
                    return -2;
                }
                Microsoft.Practices.EnterpriseLibrary.Data.Database objDatabase = Data.DataManager.DataBaseFactory();
                System.Data.Common.DbCommand dcd = objDatabase.GetStoredProcCommand("sp_ControlVersionsCompatibility");
                objDatabase.AddInParameter(dcd, "ExeVersion", System.Data.DbType.String, VersionCyvelix);
                // The procedure's return value comes back through this ReturnValue parameter; the
                // call never reads a result set.
                objDatabase.AddParameter(dcd, "ReturnVal", System.Data.DbType.Int32, System.Data.ParameterDirection.ReturnValue, "",
                System.Data.DataRowVersion.Current, null);
                 
                objDatabase.ExecuteNonQuery(dcd);
                // Read after ExecuteNonQuery, since return values are only filled in once the
                // command has run.
                versionCompatible = (int)dcd.Parameters["@ReturnVal"].Value;
                return versionCompatible; ;
            }
            catch(System.Exception exc)
            {
                Cyvelix.Exception.ExceptionManager.CatchException(exc);
                // -100 covers any failure (connection, missing procedure, cast), so callers cannot
                // tell these apart from this value.
                return -100;
            }
        }
    }
}
