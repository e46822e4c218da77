/*
 * Links one Entry to one AreaProcess and records that entry's progress inside the process; a new
 * record starts in the WaitingForProcess status.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.OblaDor
{
    public class AreaProcessEntry : BaseModel
    {

        public int AreaProcessId { get; set; }
        [ForeignKey("AreaProcessId")]
        public AreaProcess AreaProcess { get; set; }
        /// <summary>
        /// Entry to process
        /// </summary>
        public int EntryId { get; set; }
        [ForeignKey("EntryId")]
        public virtual Entry Entry { get; set; } = null;

        /// <summary>
        /// These four values start null, so a record nobody has updated carries no message ids, no
        /// answer and no order count.
        /// </summary>
        public int? AskForMessageId { get; set; } = null;
        public int? AskForMessageAnswer { get; set; } = null;
        public int? ProcessMessageId { get; set; } = null;
        public int? OrderCountByArea { get; set; } = null; 
        public EAreaProcessEntryStatus Status { get; set; } = EAreaProcessEntryStatus.WaitingForProcess;
    }
}
