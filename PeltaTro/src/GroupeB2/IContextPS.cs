namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Fournis les données nécessaires à la gestion des groupes B2 pour l'adresntation à l'écran
    /// </summary>
    public interface IContextPS
    {
        /// <summary>
        /// Supplies the practitioner context used to pick the B2 groups shown on screen.
        /// </summary>
        string NumeroPS { get; set; }
        string ClePS { get; set; }
        string CodeConvention { get; set; }
        /// <summary>
        /// The code of AMO OR CAISSE (periferal AMC)
        /// </summary>
        string CodeCaisse { get; set; }
        /// <summary>
        /// NonDefini is -1 and sits apart from Aucun, so unknown and none can be told apart.
        /// </summary>
        EnumTypeOPTAM CodeContratTarifaire { get; set; }
        /// <summary>
        /// The code of specialty used for compatibility with B2 rules
        /// </summary>
        string CodeSpecialite { get; set; }
    }
    /// <summary>
    /// Explicit values, with -1 kept for an undefined contract.
    /// </summary>
    public enum EnumTypeOPTAM
    {
        NonDefini = -1,
        Aucun = 0,
        OPTAM = 1,
        OPTAM_CO = 2,
    }
}
