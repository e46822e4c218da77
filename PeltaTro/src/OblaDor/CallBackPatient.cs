using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.OblaDor
{
    /// <summary>
    /// A request to call a patient back, with optional timing and practitioner.
    /// </summary>
    public class CallBackPatient:PersonBaseModel
    {
        /// <summary>
        /// This id cannot be change by user
        /// </summary>
        public int CallBackPatientId { get; set; }
        /// <summary>
        /// Time (utc) when call back is expected
        /// </summary>
        public DateTime? CallBackAt_utc { get; set; }
        public string Note { get; set; }
        /// <summary>
        /// Link to practitioner need to call back
        /// </summary>
        public int? PractitionerId { get; set; }
        /// <summary>
        /// time (utc) when call back request has been made
        /// </summary>
        public DateTime? EventOriginated_utc { get; set; }
        /// <summary>
        /// If set To non null value this call back if used as Pending Gap
        /// </summary>
        public int? AreaId { get; set; }
        /// <summary>
        /// When set, this call-back is tied to a gap Area.
        /// </summary>
        [ForeignKey("AreaId")]
        public virtual Area Area { get; set; }
    }
}
