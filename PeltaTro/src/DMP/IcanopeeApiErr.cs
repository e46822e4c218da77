namespace PeltaTro.DMP
{
    public enum IcanopeeApiErr
    {
        /// <summary>
        /// Zero means success. Every nonzero value is a failure code.
        /// </summary>
        DMP_API_NO_ERROR = 0, 

        /// <summary>
        /// Appel de fonction non valide – Identifiant de la session, nombre de paramètres, nature de la fonction et état 
        /// de gestion de la session GIE non valides
        /// </summary>
        INVALID_CALL = 1,

        /// <summary>
        /// Paramètre non valide – Pointeur nul, champ nul retourné ou la taille indiquée n’est pas correcte
        /// </summary>
        NVALID_PARAMETER = 2,
        
        /// <summary>
        /// Échec de l’opération car les conditions requises n’étaient pas remplies - Aucun retour d’informations 
        /// spécifiques
        /// </summary>
        OPERATION_FAILED = 3,
        
        /// <summary>
        /// Values 5–11 relate to the card (CPX) state and 12–16 to the license state. Keep these
        /// ranges contiguous when adding codes.
        /// </summary>
        CONCURRENT_ACCESS_ERROR = 4,
        CPX_EXPIRED = 5,
        CPX_READ_ERROR = 6,
        CPX_INVALIDPINCODE = 7,
        CPX_BLOCKED = 8,
        CPX_MISSING = 9,
        CPX_STATUSCHANGED = 10,
        CPX_UNKNOWNCARD = 11,
        LICENSE_INTEGRATOR_DISABLED = 12,
        LICENSE_VERSION_DISABLED = 13,
        LICENSE_USER_DISABLED = 14,
        LICENSE_USER_DOES_NOT_EXISTS = 15,
        LICENSE_UNKNOWN_STATE = 16,
        INVALID_INS = 17,
        OPERATION_FORBIDDEN_IN_PRODUCTION = 18
    }
}
