using System.Configuration;
using System.IO;

namespace Ixrozo.Cyvelix.Data
{
    /// <summary>
    /// Where the connection to the Cyvelix database is described: the connection string named
    /// "CyvelixNet" in the application's configuration file (ConfigApp sets the file).
    /// </summary>
    public class ConnectionBase
    {
        /// <summary>
        /// Name of the connection string read from the configuration file
        /// </summary>
        public const string ConnectionName = "CyvelixNet";

        private static string dbConfigFile = null;

        /// <summary>
        /// Configuration file holding the connection string, e.g. "CyvelixNet.exe.config"
        /// </summary>
        public static string DBConfigFile
        {
            get { return dbConfigFile; }
            set { dbConfigFile = value; }
        }

        /// <summary>
        /// Connection string read from DBConfigFile; throws when the file or the entry is missing.
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                if (string.IsNullOrEmpty(DBConfigFile) || !File.Exists(DBConfigFile))
                {
                    throw new FileNotFoundException("Database configuration file not found", DBConfigFile);
                }
                ExeConfigurationFileMap map = new ExeConfigurationFileMap();
                map.ExeConfigFilename = DBConfigFile;
                System.Configuration.Configuration config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
                ConnectionStringSettings settings = config.ConnectionStrings.ConnectionStrings[ConnectionName];
                if (settings == null || string.IsNullOrEmpty(settings.ConnectionString))
                {
                    throw new ConfigurationErrorsException("No connection string '" + ConnectionName + "' in " + DBConfigFile);
                }
                return settings.ConnectionString;
            }
        }
    }
}
