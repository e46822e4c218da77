using System;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Détails des périodes AMO du bénéficiaire
    /// </summary>
    public class G0105_PeriodesAMO : GroupeBase
    {
        /// <summary>
        /// Date début droits AMO bénéficiaire
        /// </summary>
        [DataInGroupSV(0)]
        public DateTime? DateDebutDroitsAMO { get; set; }
        /// <summary>
        /// Date fin droits AMO bénéficiaire
        /// </summary>
        [DataInGroupSV(1)]
        public DateTime? DateFinDroitsAMO { get; set; }
    }
}
