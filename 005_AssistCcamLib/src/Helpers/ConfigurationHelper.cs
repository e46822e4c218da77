using System.Configuration;
using System.Reflection;

namespace AssistCcamLib.Helpers
{
    internal static class ConfigurationHelper
    {
        /// <summary>
        /// Vide la configuration gardée en mémoire par ConfigurationManager (champs privés du .NET
        /// Framework), pour que la prochaine lecture se fasse dans le fichier du domaine.
        /// </summary>
        public static void ResetCache()
        {
            const BindingFlags statique = BindingFlags.NonPublic | BindingFlags.Static;
            typeof(ConfigurationManager).GetField("s_initState", statique)?.SetValue(null, 0);
            typeof(ConfigurationManager).GetField("s_configSystem", statique)?.SetValue(null, null);
            typeof(ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigPaths")?.GetField("s_current", statique)?.SetValue(null, null);
        }
    }
}
