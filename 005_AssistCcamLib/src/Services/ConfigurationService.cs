using System;
using AssistCcamLib.Helpers;

namespace AssistCcamLib.Services
{
    /// <summary>Fichier de configuration du domaine d'application.</summary>
    internal static class ConfigurationService
    {
        /// <summary>Désigne le fichier comme configuration du domaine et oublie celle déjà lue.</summary>
        public static void UseConfigurationFile(string configurationFile)
        {
            AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", configurationFile);
            ConfigurationHelper.ResetCache();
        }
    }
}
