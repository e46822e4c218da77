using AssistantBiblioCCAMLight.Properties;
using static CalbeVo.Juliew;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace AssistantBiblioCCAMLight.Extensions
{
    public static class PrefExtensions
    {
        /// <summary>
        /// Chemin du dossier Cyvelix
        /// </summary>
        private static string _CyvelixPath = string.Empty;

        /// <summary>
        /// Chemin du dossier Cyvelix
        /// </summary>
        private static string CyvelixPath
        {
            get
            {
                // The path is read once and then cached. An empty result is read again on the next
                // access.
                if ( string.IsNullOrEmpty( _CyvelixPath ) )
                {
                    Configuration.ReadPrgPath( out _CyvelixPath );
                }
                return _CyvelixPath;
            }
        }

        /// <summary>
        /// Nom du fichier de sauvegarde du paramétrage
        /// </summary>
        private const string PrefsFileName = "AssistantBiblioCCAMLight_UsersPrefs.xml";

        /// <summary>
        /// Chemin complet du fichier de sauvegarde du paramétrage
        /// </summary>
        private static string _PrefsFilePath = string.Empty;

        /// <summary>
        /// Chemin complet du fichier de sauvegarde du paramétrage
        /// </summary>
        private static string PrefsFilePath
        {
            get
            {
                if ( string.IsNullOrEmpty( _PrefsFilePath ) )
                {
                    // This is plain concatenation, so CyvelixPath must already end with a
                    // directory separator.
                    _PrefsFilePath = CyvelixPath + PrefsFileName;
                }
                return _PrefsFilePath;
            }
        }

        /// <summary>
        /// Désérialise les préférences de l'utilisateur
        /// </summary>
        public static List<PrefUtilisateurLight> DeserializePrefs()
        {
            try
            {
                // This returns null both when the file is missing and when loading fails. A file
                // with no ConfigUtilisateur element gives an empty list instead.
                return File.Exists(PrefsFilePath)
                    ? XDocument.Load(PrefsFilePath).Descendants("ConfigUtilisateur").Select(c => Deserialize(c)).ToList()
                    : null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Sérialise les préférences utilisateur dans le fichier de paramétrage
        /// </summary>
        public static void Serialize(this List<PrefUtilisateurLight> Prefs)
        {
            // A null list writes nothing and leaves the existing file as it is. An empty list
            // writes a file with an empty Préférences element.
            if (Prefs == null)
            {
                return;
            }

            XDocument xDocument = new XDocument(
                new XElement("Root",
                    new XElement("Préférences",
                        from p in Prefs
                        select new XElement("ConfigUtilisateur",
                            new XElement("IDUtilisateur", p.IDUtilisateur),
                            new XElement("CanDisableAssistant", p.CanDisableAssistant)
                        )
                    )
                )
            );

            // This overwrites the whole file. Unlike DeserializePrefs, write errors propagate to
            // the caller.
            xDocument.Save(PrefsFilePath);
        }

        /// <summary>
        /// Désérialise un XElement représentant des préférences utilisateur
        /// </summary>
        public static void Deserialize(this PrefUtilisateurLight Pref, XElement XPref)
        {
            Pref.IDUtilisateur = XPref.ElementInt("IDUtilisateur");
            Pref.CanDisableAssistant = XPref.ElementBool("CanDisableAssistant");
        }

        /// <summary>
        /// DeserializePrefs calls this once for each ConfigUtilisateur element.
        /// </summary>
        public static PrefUtilisateurLight Deserialize(XElement Xpref)
        {
            PrefUtilisateurLight p = new PrefUtilisateurLight();
            p.Deserialize(Xpref);
            return p;
        }
    }
}
