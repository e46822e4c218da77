using CaldelixNetLib;
using CaldelixNetLib.Btrieve;
using CaldelixNetLib.Interop;
using PeltaTro.EntitiesV3;

namespace CaldelixNetDAL.Services.Abstract
{
    public interface IBtrieveService
    {
        /// <summary>
        /// Folder holding the database files; set it or use Initialize(path) before any file
        /// access.
        /// </summary>
        string PathBtrieve { get; set; }

        /// <summary>
        /// True once Initialize has succeeded.
        /// </summary>
        bool IsInit { get; }

        /// <summary>
        /// Initialisation de l'instance du manager
        /// </summary>
        /// <returns>succès success/failure</returns>
        bool Initialize();

        /// <summary>
        /// Initialisation de l'instance du manager
        /// </summary>
        /// <param name="path">chemin d'accès aux fichiers Btrieve</param>
        /// <returns>succès success/failure</returns>
        bool Initialize(string path);

        /// <summary>
        /// Fermeture de l'instance du manager
        /// </summary>
        void DisposeBtrieve();

        /// <summary>
        ///     Retourne le chemin d'accès du fichier .dat
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        string GetPathFile(string filename, int cabinet = 0);

        /// <summary>
        ///     Retourne les caractéristiques du fichier .dat
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        BtrieveFileInfo GetInfoFileBtrieve(string filename);
    }
}
