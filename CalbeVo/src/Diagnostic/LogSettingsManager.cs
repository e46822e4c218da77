using System.Configuration;

namespace CalbeVo.Diagnostic
{
    /// <summary>
    /// Log settings of a component, from the "logSettings" section of its configuration file:
    /// &lt;logSettings level="DEBUG" /&gt;. Without the section the level is INFO.
    /// </summary>
    public class LogSettings : ConfigurationSection
    {
        [ConfigurationProperty("level", DefaultValue = ELogLevel.INFO)]
        public ELogLevel Level
        {
            get { return (ELogLevel)this["level"]; }
            set { this["level"] = value; }
        }
    }

    /// <summary>
    /// The log settings read from the configuration file in use; Reload reads them again, e.g.
    /// once a ConfigurationFileRouter has pointed the process at another file.
    /// </summary>
    public static class LogSettingsManager
    {
        public const string SectionName = "logSettings";

        private static LogSettings _settings;

        public static LogSettings Settings => _settings ?? (_settings = Read());

        public static void Reload()
        {
            ConfigurationManager.RefreshSection(SectionName);
            _settings = Read();
        }

        private static LogSettings Read()
        {
            return ConfigurationManager.GetSection(SectionName) as LogSettings ?? new LogSettings();
        }
    }
}
