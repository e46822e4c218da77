using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.OblaDor
{
    /// <summary>
    /// Runs the filling of one Area through its entries and settings.
    /// </summary>
    public class AreaProcess : BaseModel
    {
        public int AreaId { get; set; }
        /// <summary>
        /// The key is AreaId, which ties one process to one area.
        /// </summary>
        [ForeignKey("AreaId")]
        public virtual Area Area { get; set; }
        /// <summary>
        /// Current processing state. see state diagram
        /// </summary>
        public EAreaProcessStatus Status { get; set; }
        /// <summary>
        /// Error Message if status indicated an error
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// The candidate entries; each one carries its own status.
        /// </summary>
        public virtual ICollection<AreaProcessEntry> ProcessEntries { get; set; }
        public virtual AreaProcessSettings ProcessSettings { get; set; }
    }
}
