using System;

namespace PeltaTro.Link
{
    /// <summary>
    /// Links one Upgrade to one Program. ProgramVersion is recorded for each node, apart from
    /// Upgrade.Version.
    /// </summary>
    public class UpgradeNode : UpgradeBase
    {
        /// <summary>
        /// Upgrade Node ID
        /// </summary>
        public int UpgradeNodeId { get; set; }

        /// <summary>
        /// Node's program's ID
        /// </summary>
        public int ProgramId { get; set; }

        /// <summary>
        /// Node's program
        /// </summary>
        public Program Program { get; set; }

        /// <summary>
        /// Program's Version
        /// </summary>
        public string ProgramVersion { get; set; }

        /// <summary>
        /// Related upgrade ID
        /// </summary>
        public int UpgradeId { get; set; }

        /// <summary>
        /// Node's upgrade
        /// </summary>
        public Upgrade Upgrade { get; set; }
    }
}
