using System;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Détails des périodes mutuelle du bénéficiaire
    /// </summary>
    public class G0108_PeriodesMutuelle : GroupeBase
    {
        /// <summary>
        /// Date début droits mutuelle bénéficiaire
        /// </summary>
        [DataInGroupSV(0)]
        public DateTime? DateDebutDroitsMutuelle { get; set; }
        /// <summary>
        /// Date fin droits mutuelle bénéficiaire
        /// </summary>
        [DataInGroupSV(1)]
        public DateTime? DateFinDroitsMutuelle { get; set; }
    }
}
