using System;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Cadre de remboursement
    /// </summary>
    public class G1410_CadreRemboursement : GroupeBase
    {
        /// <summary>
        /// Cadre remboursement
        /// </summary>
        [DataInGroupSV(0)]
        public string CadreRemboursement { get; set; }
        /// <summary>
        /// Vrai si cadre remboursement est SESAM VITALE
        /// </summary>
        public bool TPAMO
        {
            // TPAMO is true only for reimbursement frameworks 2, 3 and 5.
            get
            {
                int cr = 0;
                // A failed parse leaves cr at 0, so a null or non-numeric value gives false.
                int.TryParse(this.CadreRemboursement, out cr);
                // Framework 4 is excluded explicitly, even though it lies within the 2 to 5 range.
                return cr > 1 && cr <= 5 && cr != 4;
            }
        }
        /// <summary>
        /// Vrai si cadre remboursement est AMC
        /// </summary>
        public bool TPAMC
        {
            get
            {
                int cr = 0;
                int.TryParse(this.CadreRemboursement, out cr);
                // True only for 3 and 5, so every AMC case is also an AMO case under TPAMO.
                return cr == 3 || cr == 5;
            }
        }
    }

    /// <summary>
    /// Identification de la pièce justificative
    /// </summary>
    public class G1420_Ident_justif : GroupeBase
    {
        /// <summary>
        /// Nature pièce justificative
        /// </summary>
        [DataInGroupSV(0)]
        public string NaturePieceJustificative { get; set; }
        /// <summary>
        /// Date validité pièce justificative
        /// </summary>
        [DataInGroupSV(1)]
        public DateTime? DateValidite { get; set; }
        /// <summary>
        /// Origine pièce justificative
        /// </summary>
        [DataInGroupSV(2)]
        public string Origine { get; set; }
    }

    /// <summary>
    /// Forcage des tiers payant de la facture
    /// </summary>
    public class G1440_Forcage : GroupeBase
    {
        /// <summary>
        /// Indicateur forçage AMO
        /// </summary>
        [DataInGroupSV(0)]
        public string IndForcageAMO { get; set; }
        /// <summary>
        /// Indicateur forçage AMC
        /// </summary>
        [DataInGroupSV(1)]
        public string IndForcageAMC { get; set; }
        /// <summary>
        /// Numéro version SRT 2.0
        /// </summary>
        [DataInGroupSV(2)]
        public string NumeroVersionSRT { get; set; }
    }
}
