namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Accidents du travail en cours de l'assuré
    /// </summary>
    public class G0103_AT : GroupeBase
    {
        /// <summary>
        /// Code caisse de risque AT
        /// </summary>
        [DataInGroupSV(0)]
        public string CodeCaisseRisqueAT { get; set; }
        /// <summary>
        /// Code AT
        /// </summary>
        [DataInGroupSV(1)]
        public string CodeAT { get; set; }
        /// <summary>
        /// Identifiant AT
        /// </summary>
        [DataInGroupSV(2)]
        public string IdentifiantAT { get; set; }
        /// <summary>
        /// Code caisse risque AT1
        /// </summary>
        [DataInGroupSV(3)]
        public string CodeCaisseAT1 { get; set; }
        /// <summary>
        /// Code AT1
        /// </summary>
        [DataInGroupSV(4)]
        public string CodeAT1 { get; set; }
        /// <summary>
        /// Identifiant AT1
        /// </summary>
        [DataInGroupSV(5)]
        public string IdentifiantAT1 { get; set; }
        /// <summary>
        /// Code caisse risque AT2
        /// </summary>
        [DataInGroupSV(6)]
        public string CodeCaisseAT2 { get; set; }
        /// <summary>
        /// Code AT2
        /// </summary>
        [DataInGroupSV(7)]
        public string CodeAT2 { get; set; }
        /// <summary>
        /// Identifiant AT2
        /// </summary>
        [DataInGroupSV(8)]
        public string IdentifiantAT2 { get; set; }
    }
}
