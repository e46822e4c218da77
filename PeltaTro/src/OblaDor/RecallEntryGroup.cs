/*
 * Stores a Query string and an optional practitioner position (null when unset), along with a
 * collection of ContactPoints for the group.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.OblaDor
{
    public class RecallEntryGroup : BaseModel
    {
        public int RecallEntryGroupId { get; set; }
        public int? PractitionerPosition { get; set; }
        public string Query { get; set; }

        public virtual ICollection<ContactPoint> ContactPoints { get; set; }
    }
}
