/*
 * Tracks recall work for one RecallEntry: the practitioner position taken from that entry, an
 * error message, its RecallContactPoints and an optional assigned appointment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.OblaDor
{
    public class RecallProcess : BaseModel
    {
        /// <summary>
        /// this id is filled by entity framework, do not change
        /// </summary>
        public int RecallProcessId { get; set; }
        /// <summary>
        /// The value is captured from RecallEntry
        /// </summary>
        public int PractitionerPosition { get; set; }
        public string ErrorMessage { get; set; }

        public int RecallEntryId { get; set; }
        public virtual RecallEntry RecallEntry { get; set; }
        public virtual ICollection<RecallContactPoint> RecallContactPoints { get; set; }
        /// <summary>
        /// The constructor starts RecallContactPoints as an empty list, so points can be added
        /// without a null check.
        /// </summary>
        public RecallProcess() : base()
        {
            RecallContactPoints = new List<RecallContactPoint>();
        }
        /// <summary>
        /// The date, duration and fauteuil are nullable; they stay null while no appointment is
        /// recorded.
        /// </summary>
        public DateTime? AssignedAppointement { get; set; }
        public int? AssignedAppointementDuration { get; set; }
        public int? AssignedAppointementFauteuil { get; set; }
}
}
