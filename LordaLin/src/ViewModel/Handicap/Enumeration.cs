namespace LordaLin.ViewModel.Handicap
{
    /// <summary>
    /// Enumeration des groupes dans le formulaire de l'attestation des actes thérapeutiques en cas de handicap
    /// </summary>
    public enum GroupeType
    {
        /// <summary>
        /// Members are numbered 0 to 6 in declaration order.
        /// </summary>
        Communication = 0,
        ProceduresFacilitatrices,
        Cooperation,
        SanteGenerale,
        SanteBuccoDentaire,
        Autonomie,
        GestionMedicoAdministrative,
    }

    /// <summary>
    /// Enumeration de domaine annexe
    /// </summary>
    public enum DomaineAnnexe
    {
        /// <summary>
        /// Aucune is zero, so an unset value means no annexe domain.
        /// </summary>
        Aucune = 0,
        Cooperation,
        SanteGenerale
    }

    /// <summary>
    ///  Enumeration de type d'adaptation envisagée pour les soins
    /// </summary>
    public enum AdaptationPEC
    {
        /// <summary>
        /// Ordered by increasing degree of adaptation, with Aucune as zero.
        /// </summary>
        Aucune = 0,
        Mineure,
        Moderee,
        Majeure
    }
}
