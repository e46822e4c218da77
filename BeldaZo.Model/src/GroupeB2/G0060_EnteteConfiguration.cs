namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Entête de la configuration du logiciel
    /// </summary>
    public class G0060_EnteteConfiguration : GroupeBase
    {
        /// <summary>
        /// Numéro de la version de la spécification SSV TP
        /// </summary>
        [DataInGroupSV(0)]
        public string NumeroVersionSSV { get; set; }
        /// <summary>
        /// Numéro de version de GALSS
        /// </summary>
        [DataInGroupSV(1)]
        public string NumeroVersionGalss { get; set; }
        /// <summary>
        /// Numéro de version de la base PSS
        /// </summary>
        [DataInGroupSV(2)]
        public string NumeroVersionPSS { get; set; }
    }
}
