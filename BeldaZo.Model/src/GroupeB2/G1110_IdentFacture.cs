using System;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Identification de la facture
    /// </summary>
    public class G1110_IdentFacture : GroupeBase
    {
        /// <summary>
        /// Numéro de facture
        /// </summary>
        [DataInGroupSV(0)]
        public int NumeroFacture { get; set; }
        /// <summary>
        /// Nature de l'opération ( original=O ou annulation=A)
        /// </summary>
        [DataInGroupSV(1)]
        public char NatureOperation { get; set; }
        /// <summary>
        /// Date de la facture
        /// </summary>
        [DataInGroupSV(2)]
        public DateTime? DateFacture { get; set; }
        /// <summary>
        /// Numéro de situation PS
        /// </summary>
        [DataInGroupSV(3)]
        public string NumeroSituation { get; set; }
    }
}
