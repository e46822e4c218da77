using System;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Détails des périodes de couverture du bénéficiaire
    /// </summary>
    public class G0106_PeriodesCouverture : GroupeBase
    {
        /// <summary>
        /// Date debut droits couverture
        /// </summary>
        [DataInGroupSV(0)]
        public DateTime? DateDebutCouverture { get; set; }
        /// <summary>
        /// Date fin droits couverture
        /// </summary>
        [DataInGroupSV(1)]
        public DateTime? DateFinCouverture { get; set; }
        /// <summary>
        /// Code couverture ALD
        /// </summary>
        [DataInGroupSV(2)]
        public string CodeALD { get; set; }
        /// <summary>
        /// Code couverture situation
        /// </summary>
        [DataInGroupSV(3)]
        public string CodeSituation { get; set; }

    }
}
