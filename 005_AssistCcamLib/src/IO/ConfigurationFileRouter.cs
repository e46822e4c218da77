using System.IO;
using AssistCcamLib.Services;

namespace AssistCcamLib.IO
{
    /// <summary>
    /// Fait lire la configuration de l'application (ConfigurationManager) dans un autre fichier,
    /// par exemple le ".config" d'un composant chargé par un hôte qui a le sien.
    /// </summary>
    public class ConfigurationFileRouter
    {
        /// <summary>Route la configuration vers le fichier ; lève FileNotFoundException s'il n'existe pas.</summary>
        public ConfigurationFileRouter(string newConfigurationFile)
        {
            if (!File.Exists(newConfigurationFile))
            {
                throw new FileNotFoundException("Fichier de configuration introuvable.", newConfigurationFile);
            }

            this.NewConfigurationFile = newConfigurationFile;
            ConfigurationService.UseConfigurationFile(newConfigurationFile);
        }

        /// <summary>Le fichier de configuration désormais lu.</summary>
        public string NewConfigurationFile { get; private set; }
    }
}
