namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Remplacant
    /// </summary>
    public class G1150_Remplacant : GroupeBase
    {
        /// <summary>
        /// Numéro de facturation remplaçant
        /// </summary>
        [DataInGroupSV(0)]
        public string NumeroFacturationRempl { get; set; }
        /// <summary>
        /// Clé de facturation remplaçant
        /// </summary>
        [DataInGroupSV(1)]
        public string CleFacturationRempl { get; set; }
        /// <summary>
        /// Nom remplaçant
        /// </summary>
        [DataInGroupSV(2)]
        public string NomRemplacant { get; set; }
        /// <summary>
        /// Prénom remplaçant
        /// </summary>
        [DataInGroupSV(3)]
        public string PrenomRemplacant { get; set; }
        /// <summary>
        /// Indicateur signature
        /// </summary>
        [DataInGroupSV(4)]
        public string IndicateurSignature { get; set; }
    }
}
