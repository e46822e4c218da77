namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Informations sur le médecin traitant
    /// </summary>
    public class G1180_MedecinTraitant : GroupeBase
    {
        /// <summary>
        /// Indicateur PS
        /// </summary>
        [DataInGroupSV(0)]
        public string IndicateurPS { get; set; }
        /// <summary>
        /// Top MT
        /// </summary>
        [DataInGroupSV(1)]
        public string TopMT { get; set; }
        /// <summary>
        /// Numéro facturation PS
        /// </summary>
        [DataInGroupSV(2)]
        public string NumeroFactMT { get; set; }
        /// <summary>
        /// Clé de facturation PS
        /// </summary>
        [DataInGroupSV(3)]
        public string CleFactMT { get; set; }
        /// <summary>
        /// Nom médecin traitant
        /// </summary>
        [DataInGroupSV(4)]
        public string NomMT { get; set; }
        /// <summary>
        /// Prénom médecin traitant
        /// </summary>
        [DataInGroupSV(5)]
        public string PrenomMT { get; set; }
        /// <summary>
        /// Option de coordination
        /// </summary>
        [DataInGroupSV(6)]
        public string OptionCoordination { get; set; }
    }
}
