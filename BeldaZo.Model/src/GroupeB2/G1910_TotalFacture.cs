namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Totaux de la facture
    /// </summary>
    public class G1910_TotalFacture : GroupeBase
    {
        /// <summary>
        /// Nombre de prestations
        /// </summary>
        [DataInGroupSV(0)]
        public int NombrePrestations { get; set; }
        /// <summary>
        /// Montant total des prestations facturées
        /// </summary>
        [DataInGroupSV(1)]
        public decimal TotalMontantsFactures { get; set; }
        /// <summary>
        /// Montant AMO des prestations facturées
        /// </summary>
        [DataInGroupSV(2)]
        public decimal TotalMontantsAMO { get; set; }
        /// <summary>
        /// Montant patient
        /// </summary>
        [DataInGroupSV(3)]
        public decimal TotalMontantsPatient { get; set; }
        /// <summary>
        /// Montant AMC théorique
        /// </summary>
        [DataInGroupSV(4)]
        public decimal TotalTheoriqueAMC { get; set; }
        /// <summary>
        /// Montant AMC total déclaré
        /// </summary>
        [DataInGroupSV(5)]
        public decimal TotalMontantsAMC { get; set; }
    }
}
