using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.OblaDor
{
    /// <summary>
    /// Wave parameters copied onto one process, keyed by AreaId.
    /// </summary>
    public class AreaProcessSettings : BaseModel
    {
        public int AreaId { get; set; }
        [ForeignKey("AreaId")]
        public virtual AreaProcess AreaProcess { get; set; }
        /// <summary>
        /// At most NbOfEntriesByWave times NbOfWaves entries are contacted; for example 1 by 4
        /// gives 4.
        /// </summary>
        public int NbOfEntriesByWave { get; set; }
        public int NbOfWaves { get; set; }
        /// <summary>
        /// The process runs only when this is true.
        /// </summary>
        public bool CanExecute { get; set; }
        /// <summary>
        /// Time to when the process should start in local
        /// </summary>
        public DateTime StartProcessAt_local { get; set; }
        /// <summary>
        /// Offsets in minutes from StartProcessAt_local: the first invitation, then each wave of
        /// WaveLength_min.
        /// </summary>
        public int SendFirstInvitationAfter_min { get; set; }
        public int WaveLength_min { get; set; }
        /// <summary>
        /// Local Time to till when the process will be valid
        /// </summary>
        public DateTime ValidTill_local { get; set; }
    }
}
