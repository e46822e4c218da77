using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.Link
{
    /// <summary>
    /// A program that can be upgraded. UpgradeCode is optional and may be null.
    /// </summary>
    public class Program : BaseModel
    {
        /// <summary>
        /// Program ID
        /// </summary>
        public int ProgramId { get; set; }

        /// <summary>
        /// Program upgrade code
        /// </summary>
        public Nullable<Guid> UpgradeCode { get; set; }

        /// <summary>
        /// Program name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// list of upgradeNodes
        /// </summary>
        public virtual ICollection<UpgradeNode> UpgradeNodes { get; set; }
    }
}
