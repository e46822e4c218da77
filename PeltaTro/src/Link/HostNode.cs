using PeltaTro.ThirdParty;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.Link
{
    /// <summary>
    /// Source : OfficeInfoNode
    /// </summary>
    public class HostNode : BaseModel
    {
        /// <summary>
        /// The ID of the host
        /// </summary>
        public int HostNodeId { get; set; }

        /// <summary>
        /// Machine Id of the host
        /// </summary>
        public Guid MachineId { get; set; }

        /// <summary>
        /// The name of the host
        /// </summary>
        public string HostNodeName { get; set; }

        /// <summary>
        /// Total memory dedicated on the host
        /// </summary>
        public long InstalledSystemMemory_kilobytes { get; set; }

        /// <summary>
        /// Number of processors on the host
        /// </summary>
        public int NbOfPhysicalProcessors { get; set; }

        /// <summary>
        /// Number of core on the host
        /// </summary>
        public int NbOfCores { get; set; }

        /// <summary>
        /// Number of logical processors on the host
        /// </summary>
        public int NbOfLogicalProcessors { get; set; }

        /// <summary>
        /// Date of last communication
        /// </summary>
        public DateTime LastCommunication_locale { get; set; }

        /// <summary>
        /// Date when OS booted last time
        /// </summary>
        public DateTime LastBootDate_locale { get; set; }

        /// <summary>
        /// Format is `XXXX=1053812/Serial number: XXXXXXXXXXXXXX|XXXX=2047682/Serial number: XXXXXXXXXXXXXX|`
        ///	`XXXX=2047674/Serial number: XXXXXXXXXXXXXX|XXXX=3788996/Serial number: XXXXXXXXXXXXXX|`
        ///	`XXXX=3787978/Serial number: XXXXXXXXXXXXXX|XXXX=996705/Serial number: XXXXXXXXXXXXXX`
        ///	with `%s`: free disk space in ko `%S`: total disk space in ko
        /// </summary>
        public string DrivesDescription { get; set; }

        /// <summary>
        /// Format is `%s`: full name of the OS`//``%s`: system service pack (can be null in the case of Windows 10) `64`|`86`: is it x64 or x86 OS
        ///	This property had been formatted to be fully transpilable to different devices (Mac, Mobile phone, etc.).
        ///	Example : `Microsoft Windows 10 Professionnel`//``x64`
        /// </summary>
        public string OsVersion { get; set; }

        /// <summary>
        /// Is the OS x64
        /// </summary>
        public bool OsIsX64 { get; set; }

        /// <summary>
        /// Liste of all the screens connectd to the host
        /// </summary>
        public string Screens_json { get; set; }

        /// <summary>
        /// List of upgrade
        /// </summary>
        public virtual ICollection<Upgrade> Upgrades { get; set; }
    }
}
