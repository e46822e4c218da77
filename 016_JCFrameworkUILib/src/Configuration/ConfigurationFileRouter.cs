using System;
using System.Configuration;
using System.Linq;
using System.Reflection;

namespace JCFrameworkUILib.Configuration
{
    /// <summary>
    /// Points the application configuration of the process at the given file, so that a library
    /// loaded by a host program reads its own ".config" through ConfigurationManager. Dispose
    /// points it back at the host's file.
    /// </summary>
    public class ConfigurationFileRouter : IDisposable
    {
        private const string AppConfigFileKey = "APP_CONFIG_FILE";
        private readonly string _oldConfig;

        public string FileName { get; private set; }

        public ConfigurationFileRouter(string filename)
        {
            FileName = filename;
            _oldConfig = AppDomain.CurrentDomain.GetData(AppConfigFileKey)?.ToString();
            Route(filename);
        }

        public void Dispose()
        {
            Route(_oldConfig);
        }

        private static void Route(string filename)
        {
            AppDomain.CurrentDomain.SetData(AppConfigFileKey, filename);
            ResetConfigurationManager();
        }

        /// <summary>
        /// ConfigurationManager keeps the first file it read; its cached state is cleared so that
        /// the next read opens the new file.
        /// </summary>
        private static void ResetConfigurationManager()
        {
            Type manager = typeof(ConfigurationManager);
            manager.GetField("s_initState", BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, 0);
            manager.GetField("s_configSystem", BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, null);
            Type clientConfigPaths = manager.Assembly.GetTypes().FirstOrDefault(t => t.FullName == "System.Configuration.ClientConfigPaths");
            clientConfigPaths?.GetField("s_current", BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, null);
        }
    }
}
