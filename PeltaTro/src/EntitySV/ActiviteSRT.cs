/*
 * Data holder for one activity of a CCAM act, sitting between ActeCcamSRT and PhaseSRT. Phases
 * starts as an empty list; the other reference properties stay null until set.
 */
using System.Collections.Generic;

namespace PeltaTro.EntitySV
{
    /// <summary>
    /// One activity of a CCAM act (ActeCcamSRT.Activites) and its phases.
    /// </summary>
    public class ActiviteSRT
    {
        public ICodeLibelle TypeActivite { get; set; }
        public int MaximumPhases { get; set; }
        public IEnumerable<ICodeLibelle> ExtensionsDocumentaires { get; set; }
        public IEnumerable<ICodeLibelle> Modificateurs { get; set; }
        public ICodeLibelle CategorieMedicale { get; set; }
        public IEnumerable<string> ActesAssocies { get; set; }
        public IEnumerable<string> NumerosRecommendationMedicale { get; set; }
        public IEnumerable<string> SpecialitesAutorisees { get; set; }
        public bool NecessiteAgrementRadio { get; set; }
        public ICodeLibelle CodeRegroupement { get; set; }
        /// <summary>
        /// Callers can add phases at once, with no null check needed unless null is assigned.
        /// </summary>
        public List<PhaseSRT> Phases { get; set; } = new List<PhaseSRT>();
    }
}
