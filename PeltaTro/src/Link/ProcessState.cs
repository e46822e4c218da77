using System;

namespace PeltaTro.Link
{
    /// <summary>
    /// source : CyvelixDiagnostic
    /// </summary>
    public class ProcessState : IProcessState
    {
        /// <summary>
        /// Is the process installed on the device
        /// </summary>
        public bool IsInstalled { get; set; }

        /// <summary>
        /// Is the process currently executing
        /// </summary>
        public bool IsRunning { get; set; }

        /// <summary>
        ///  Process's version
        /// </summary>
        public System.Version Version { get; set; } = new System.Version();
    }

    /// <summary>
    /// Describe the state of a process linked to the Operating system
    /// </summary>
    public class OsProcessState : ProcessState
    {
        /// <summary>
        /// Is the windows Update activ
        /// </summary>
        public bool? WindowsUpdateIsActiv { get; set; }

        /// <summary>
        /// Are there any pending windows update
        /// </summary>
        public bool? WindowsUpdatesArePending { get; set; }

        /// <summary>
        /// Is machine's firewall activ
        /// </summary>
        public bool? FirewallIsActiv { get; set; }

        /// <summary>
        /// Antivirus's description
        /// </summary>
        public string AntivirusDescription { get; set; }

        /// <summary>
        /// Ip addresses of the machine
        /// </summary>
        public string[] IpAddresses { get; set; }
    }
    /// <summary>
    /// Describe the state of a process linked to the Cyvelix Process
    /// </summary>
    public class CyvelixProcessState: ProcessState
    {
        /// <summary>
        /// Path to the liber folder
        /// </summary>
        public string CyvelixDatas { get; set; }

        /// <summary>
        /// Path to the prg folder
        /// </summary>
        public string CyvelixPrg { get; set; }
    }
}
