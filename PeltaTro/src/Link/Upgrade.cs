using System;
using System.Collections.Generic;

namespace PeltaTro.Link
{
    /// <summary>
    /// One upgrade run on a host. HostId links it to Host, and Nodes holds the result for each
    /// program.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        /// <summary>
        /// Upgrade ID
        /// </summary>
        public int UpgradeId { get; set; }

        /// <summary>
        /// Cyvelix Version
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Upgrade's local start date
        /// </summary>
        public DateTime StartedAt_locale { get; set; }

        /// <summary>
        /// Host ID
        /// </summary>
        public int HostId { get; set; }

        /// <summary>
        /// Upgrade's host
        /// </summary>
        public HostNode Host { get; set; }

        /// <summary>
        /// Upgrade's nodes
        /// </summary>
        public ICollection<UpgradeNode> Nodes { get; set; }
    }
}
