using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.OblaDor
{
    /// <summary>
    /// A time slot on one chair and practitioner, either found by the system (AutoCreated) or
    /// entered by hand.
    /// </summary>
    public class Area : BaseModel
    {

        public int AreaId { get; set; } 

        /// <summary>
        /// Local date time
        /// </summary>
        public DateTime StartAt { get; set; }
        /// <summary>
        /// Duration time in minute
        /// </summary>
        public int Duration_minute { get; set; }
        public int FauteuilId { get; set; }
        public int PractitionerPosition { get; set; }
        /// <summary>
        /// If true this area has been defines by sytem as an founded hole
        /// </summary>
        public bool AutoCreated { get; set; }
        /// <summary>
        /// Process data regardig this area
        /// </summary>
        public int? ProcessId { get; set; } = null;
        [ForeignKey("ProcessId")]
        public virtual AreaProcess Process { get; set; } = null;

        /// <summary>
        /// Origine area for this area
        /// </summary>
        public int? EntryId { get; set; } = null;
        [ForeignKey("EntryId")]
        public virtual Entry Entry { get; set; } = null;

    }
}
