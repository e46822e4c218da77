using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.OblaDor
{
    /// <summary>
    /// A patient due for a recall on a given date.
    /// </summary>
    public class RecallEntry : PersonBaseModel
    {
        /// <summary>
        /// This key used by entity framework can not be set by user
        /// </summary>
        public int RecallEntryId { get; set; }
        public int PractitionerPosition { get; set; }
        /// <summary>
        /// Local recall date time at when this recall must be performed
        /// </summary>
        public DateTime RecallDate_locale { get; set; }
        public int Color { get; set; }
        /// <summary>
        /// Duration time of appointement in minute
        /// </summary>
        public int Duration_minute { get; set; }
        /// <summary>
        /// User note
        /// </summary>
        public string Note { get; set; }
        /// <summary>
        /// User instruction to process this RecallEntry
        /// </summary>
        public string Instructions { get; set; }
        public virtual  RecallProcess RecallProcess { get; set; }
        /// <summary>
        /// The source appointment's date, chair and practitioner; each may be null.
        /// </summary>
        public DateTime? AppointementSourceDate { get; set; }
        public int? AppointementSourceFauteuil { get; set; }
        public int? AppointementSourcePractitionerPosition { get; set; }
    }
}
