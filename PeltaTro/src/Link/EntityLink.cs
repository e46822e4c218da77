using System;

namespace PeltaTro.Link
{
    /// <summary>
    /// Very basic interface for bridge information
    /// </summary>
    public interface IBridgeInfo
    {
        /// <summary>
        /// Read-only identity of a bridge.
        /// </summary>
        string Id { get; }
        string Name { get; }
        string Company { get; }
        string BridgePath { get; }
    }

    /// <summary>
    /// Basic processs infor {installed, version}
    /// </summary>
    public interface IProcessState
    {
        /// <summary>
        /// Settable state of a process: whether it is installed, its version and whether it is
        /// running.
        /// </summary>
        bool IsInstalled { get; set; }
        Version Version { get; set; }
        bool IsRunning { get;  set; }
    }

    /// <summary>
    /// Indicates the mode to use for upload stats
    /// </summary>
    public enum EStatsUploadContext
    {
        /// <summary>
        /// Indicates that the stats are sent by jBridge.Updater.App
        /// </summary>
        UPDATE,
        /// <summary>
        /// Indicates that the stats are sent by jBridge.Manager.App (user manual)
        /// </summary>
        TECHNICAL,
        /// <summary>
        /// Used by cyvelix to send stats
        /// </summary>
        CYVELIX,
    }

    /// <summary>
    /// Status d'un service d'installation / mise à jour
    /// </summary>
    [Flags]
    public enum EInstallServiceStatus
    {
        /// <summary>
        /// Par défaut, cela signifie que le service n'est pas initialisé
        /// </summary>
        CREATED = 0,
        /// <summary>
        /// Le service à démarré
        /// </summary>
        STARTED = 1 << 0,
        /// <summary>
        /// Téléchargement des données en cours
        /// </summary>
        DOWNLOADING = 1 << 1,
        /// <summary>
        /// Installation en cours
        /// </summary>
        INSTALLING = 1 << 2,
        /// <summary>
        /// L'installation est terminé
        /// </summary>
        COMPLETED = 1 << 3,
        /// <summary>
        /// Une erreur s'est produite de manière fatale (rollback)
        /// </summary>
        ERROR = 1 << 4
    }

    /// <summary>
    /// Type de delegate pour suivre les mises à jour des étapes des services d'install/maj
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void DelegateInstallStepChanged(object sender,InstallStepEventArgs e);

    /// <summary>
    /// Status résultant de la compression du dossier de sauvegarde de hlink.client
    /// </summary>
    public enum ECompressionError
    {
        /// <summary>
        /// None is zero and means success.
        /// </summary>
        None,
        CannotCopyBackupFolder,
        CompressionFailure
    }
}
