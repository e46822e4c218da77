namespace PeltaTro.ThirdParty.Feedji
{
    /// <summary>
    /// The numbers are exchanged with the outside service, so existing values must not be
    /// renumbered.
    /// </summary>
    public enum EFeedjiStatus : int
    {
        PENDING                 = 0,
        OK                      = 1,
        UNKNOWN_PRACTITIONER    = 2,        // Infos praticien non reconnues
        NO_INSURED_PATIENT      = 3,        // Des infos sur l'assuré et/ou patient manquent
        NO_ORGANISM             = 4,        // Infos sur l'organisme manquantes
        REDIRECT_TO_URL         = 100,
    }

    /// <summary>
    /// Codes 2 to 4 match EFeedjiStatus, but 0 and 1 mean different things here.
    /// </summary>
    public enum EFeedjiError : int
    {
        NO_TREATMENT            = 0,
        SUCCESSSFUL             = 1,
        UNKNOWN_PRACTITIONER    = 2,        // Infos praticien non reconnues
        NO_INSURED_PATIENT      = 3,        // Des infos sur l'assuré et/ou patient manquent
        NO_ORGANISM             = 4,        // Infos sur l'organisme manquantes
    }
}
