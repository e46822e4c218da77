namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Organisme d'affiliation de l'assuré
    /// </summary>
    public class G1310_AMO : GroupeBase
    {
        /// <summary>
        /// Code régime
        /// </summary>
        [DataInGroupSV(0)]
        public string CodeRegime { get; set; }
        /// <summary>
        /// Code caisse
        /// </summary>
        [DataInGroupSV(1)]
        public string CodeCaisse { get; set; }
        /// <summary>
        /// Code agence
        /// </summary>
        [DataInGroupSV(2)]
        public string CodeCentre { get; set; }
        /// <summary>
        /// Code caisse figurant sur le décompte
        /// </summary>
        [DataInGroupSV(3)]
        public string CodeCaisseDestinataire { get; set; }
        /// <summary>
        /// Code Centre informatique
        /// </summary>
        [DataInGroupSV(4)]
        public string CodeCentreInformatique { get; set; }
    }
}
