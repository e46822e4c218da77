namespace AssistantBiblioCCAMLib.Properties
{
    /// <summary>
    /// Settings of the assistant (application scope, read from the host's configuration file):
    /// ActiveLogsPlus turns on the detailed logs.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool ActiveLogsPlus => (bool)this["ActiveLogsPlus"];
    }
}
