using System;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Israce sociale du bénéficaire, date naissance, qualité et rang gémellaire
    /// </summary>
    public class G1130_IdentBeneficiaire : GroupeBase
    {
        /// <summary>
        /// Type d'identification bénéficiaire
        /// </summary>
        [DataInGroupSV(0)]
        public string TypeIdentBeneficiaire { get; set; }
        /// <summary>
        /// NIR sécurité social du bénéficaire
        /// </summary>
        [DataInGroupSV(1)]
        public string NumeroSecu { get; set; }
        /// <summary>
        /// Clé de vérification du NIR sécurité sociale du bénéficaire
        /// </summary>
        [DataInGroupSV(2)]
        public string CleNumeroSecu { get; set; }
        /// <summary>
        /// Date de naissance
        /// </summary>
        [DataInGroupSV(3)]
        public DateTime? DateNaissance { get; set; }
        /// <summary>
        /// Rang gémellaire
        /// </summary>
        [DataInGroupSV(4)]
        public string RangGemellaire { get; set; }
        /// <summary>
        /// Qualité
        /// </summary>
        [DataInGroupSV(5)]
        public string Qualite { get; set; }
        /// <summary>
        /// Code couverture ALD
        /// </summary>
        [DataInGroupSV(6)]
        public string CodeALD { get; set; }
        /// <summary>
        /// Code situation
        /// </summary>
        [DataInGroupSV(7)]
        public string CodeSituation { get; set; }

        /// <summary>
        /// Combined coverage code built from the ALD code followed by the situation code.
        /// </summary>
        public string Couverture
        {
            get
            {
                // String concatenation treats a null part as empty. For example, "1" and null give
                // "1", and null and null give "".
                return this.CodeALD + this.CodeSituation;
            }
        }
    }
}
