namespace PeltaTro.Agenda.Web
{
    /// Ne pas modifier l'ordre interne il est important pour faire des queries différentes
    /// Ne pas trier par ordre alphabétique et laisser indice	si non les requêtes seront fausses.
    /// <summary>
    /// Codes de statut SMS site SMPP.fr entre 0 et 11
    /// Doit matcher la table SMS_CANCEL_STATUS 
    /// Manuel SMPP v2.5 p. 47/104
    /// </summary>

    public enum ESmsStatus
    {
        /// <summary>
        /// Status 0 = Le SMS attend de passer dans le pool d'envoi
        /// </summary>
        WAIT_IN_POOL,

        /// <summary>
        /// Status 1 = Le SMS est entrain d'être transmis à l'opérateur
        /// </summary>
        TRANSITING,

        /// <summary>
        /// Status 2 = Le SMS a été délivré à son destinataire
        /// </summary>
        RECEIVED,

        /// <summary>
        /// Status 3 = Le SMS a bien été annulé
        /// </summary>
        CANCELLED,

        /// <summary>
        /// Status 4 = L'annulation de ce SMS est en cours de traitement
        /// </summary>
        REQUEST_CANCELLATION,

        /// <summary>
        /// Status 5 = Votre compte est insufissant
        /// </summary>
        INSUFFICIENT_FUNDS,

        /// <summary>
        /// Status 6 = Votre compte Client a été désactivé par SPMM.fr
        /// </summary>
        INACTIV_ACCOUNT,

        /// <summary>
        /// Status 7 = Ce SMS est refusé par l'opérateur pour non respect de la règlementation.
        /// Ne sera pas distribué !
        /// </summary>
        REJECTED,

        /// <summary>
        /// Status 8 = Ce SMS n'a pu être délivré à son destinataire.
        /// </summary>
        ERROR,

        /// <summary>
        /// Status 9 = La date/heure indiqué pour l'envoi du SMS est dépassée
        /// </summary>
        OUT_OF_DATE,

        /// <summary>
        /// Status 10 = Le numéro est mauvais
        /// </summary>
        WRONG_NUMBER,

        // -- AVANT plus de 10 status on doit ajouter le code ci-dessous SPECIFIQUE cyvelix

        CYVELIX_ASK_SEND,   // SMS en attente d'être envoyé par 3PDR

        /// <summary>
        /// The provider codes stop at 10, and the two values at 11 and 12 are specific to this
        /// application. New values must go after them so that existing numbers keep their meaning.
        /// </summary>
        CYVELIX_ASK_CANCEL  // SMS en attente d'être annulé par 3PDR
    }
}
