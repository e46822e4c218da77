using System.Configuration;

namespace OblaDor.Sms.XClient.Properties
{
    /// <summary>
    /// Application settings of the SMS client, read from the component's own configuration file
    /// (OblaDor.Sms.XClient.dll.config, routed by MessageNetService.InitProcess).
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        /// <summary>
        /// Seconds to wait for the SMS service to be found.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("10")]
        public int AttenteService_sec => (int)this["AttenteService_sec"];
    }
}
