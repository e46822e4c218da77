using System;

namespace AssistantContext
{
    /// <summary>
    /// Types de notification envoyée au niveaux du contexte
    /// </summary>
    public enum ContextNotificationType
    {
        /// <summary>
        /// Sauvagarde de préférence effectué par l'utilisateur
        /// </summary>
        UserPrefChanged,
        // The contexts send this notification and their listeners read it under these names.
        UserPreferencesChanged = UserPrefChanged,
        ChangeUserPrefs = UserPrefChanged,
        CurentUserChanged = UserPrefChanged,
        ASSISTANT_STATUS = UserPrefChanged,
    }

    /// <summary>
    /// Classe pour générer un message à envoyer au serveur
    /// </summary>
    public class ContextMessage
    {
        /// <summary>
        /// Type de notification envoyer au serveur
        /// </summary>
        public ContextNotificationType Type { get; set; }
    }
}
