/*
 * Describes one contact point attached to a RecallSettings: the media and template to use, how
 * many days it sits from the due day, and its Order among the others.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.OblaDor
{
    public class ContactPoint : BaseModel
    {
        /// <summary>
        /// The constructor gives RecallContactPoints an empty list, so callers can add to it
        /// without first checking for null.
        /// </summary>
        public ContactPoint():base()
        {
            RecallContactPoints = new List<RecallContactPoint>();
        }

        public int ContactPointId { get; set; }
        public EMedia Media { get; set; }
        public int MediaTemplateId { get; set; }
        /// <summary>
        /// From Ersatz to absolute
        /// </summary>
        public int NbOfDaysFromDueDay { get; set; }

        public int Order { get; set; }
        public virtual ICollection<RecallContactPoint> RecallContactPoints { get; set; }
        public int RecallSettingsId { get; set; }
        public RecallSettings RecallSettings { get; set; }
    }
}
