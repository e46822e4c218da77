using System;
using System.Configuration;
using System.IO;
using System.Reflection;

namespace CalbeVo.Application
{
    /// <summary>
    /// Makes the application settings of the process come from a component's own configuration
    /// file (a library loaded by a host reads the host's file otherwise), until disposed, when the
    /// former file is used again. A missing file throws.
    /// </summary>
    public class ConfigurationFileRouter : IDisposable
    {
        private const string AppConfigFile = "APP_CONFIG_FILE";

        private readonly string _oldConfigurationFile;

        public ConfigurationFileRouter(string configurationFile)
        {
            if (!System.IO.File.Exists(configurationFile))
                throw new FileNotFoundException("Fichier de configuration introuvable", configurationFile);

            _oldConfigurationFile = AppDomain.CurrentDomain.GetData(AppConfigFile) as string;
            NewConfigurationFile = configurationFile;
            Route(configurationFile);
        }

        public string NewConfigurationFile { get; }

        public void Dispose()
        {
            Route(_oldConfigurationFile);
        }

        /// <summary>
        /// ConfigurationManager keeps the file it read first: its cached state is cleared so that
        /// the next read opens the routed file. The .NET Framework takes the file from the domain
        /// data, Mono from the domain's own setup.
        /// </summary>
        private static void Route(string configurationFile)
        {
            AppDomain.CurrentDomain.SetData(AppConfigFile, configurationFile);

            const BindingFlags staticField = BindingFlags.NonPublic | BindingFlags.Static;
            const BindingFlags instanceMember = BindingFlags.NonPublic | BindingFlags.Instance;
            typeof(ConfigurationManager).GetField("s_initState", staticField)?.SetValue(null, 0);
            typeof(ConfigurationManager).GetField("s_configSystem", staticField)?.SetValue(null, null);
            typeof(ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigPaths")
                ?.GetField("s_current", staticField)?.SetValue(null, null);

            var monoSetup = typeof(AppDomain).GetProperty("SetupInformationNoCopy", instanceMember)?.GetValue(AppDomain.CurrentDomain) as AppDomainSetup;
            if (monoSetup != null)
                monoSetup.ConfigurationFile = configurationFile;
            var monoConfigSystem = typeof(ConfigurationManager).GetField("configSystem", staticField)?.GetValue(null);
            monoConfigSystem?.GetType().GetField("cfg", instanceMember)?.SetValue(monoConfigSystem, null);
        }
    }
}
