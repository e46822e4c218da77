using System.ComponentModel.DataAnnotations;

namespace PeltaTro.Link
{
    /// <summary>
    /// source Cyvelix diagnostic
    /// </summary>
    public class Diagnostic : BaseModel
    {

        /// <summary>
        /// Host model
        /// </summary>
        public HostNode Host { get; set; }



        /// <summary>
        /// Reported separately from OS, which holds the operating system's own process state.
        /// </summary>
        public bool IsMachineStarted { get; set; }

        /// <summary>
        /// Is OS started and functionnal
        /// </summary>
        public OsProcessState OS { get; set; }

        /// <summary>
        /// Cyvelix process state
        /// </summary>
        public CyvelixProcessState Cyvelix { get; set; }

        /// <summary>
        /// Online service process state
        /// </summary>
        public ProcessState OnlineService { get; set; }

        /// <summary>
        /// Web API process state
        /// </summary>
        public ProcessState WebApi { get; set; }

        /// <summary>
        /// Synchronisation process state
        /// </summary>
        public ProcessState Synchro { get; set; }


        /// <summary>
        /// CyvelixBackup process state
        /// </summary>

        public ProcessState CyvelixBackup { get; set; }
        /// <summary>
        /// The list of all crashes (Cyvelix and Microsoft) that happened since `-3` days.
        /// </summary>
        public Crash[] LastCrashes_48h { get; set; }
    }
}
