using PeltaTro.ThirdParty;
using System;

namespace PeltaTro.Link
{
    /// <summary>
    /// Describes the event thrown by the installer windows service sometime during the execution of the web service.
    /// Particularly useful for monitoring purpose
    /// </summary>
    public class InstallStepEventArgs : EventArgs
    {
        /// <summary>
        /// The unique ID of the data you tried to application
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// The application concerned by the installation
        /// </summary>
        public EThirdPartyApplication? Application { get; set; }

        /// <summary>
        /// Id of the machine involved in this installation
        /// </summary>
        public Guid MachineId { get; set; }

        /// <summary>
        /// The state of the current step
        /// </summary>
        public EInstallServiceStatus Status { get; set; }

        /// <summary>
        /// The progression of the installation for the concerned `status`
        /// </summary>
        public int Progression_percent { get; set; }

        /// <summary>
        /// Describe the potential error of the installation step. Should be set to `null` if no error happened
        /// </summary>
        public string ErrorMessage { get; set; }
    }

}
