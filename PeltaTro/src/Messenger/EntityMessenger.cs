/*
 * Messaging enums for message type, user status, user group and access. UtilisateurGroup inserts
 * Deconnecter at 1, so Indisponible is 1 in UtilisateurStatut but 2 there.
 */
namespace PeltaTro.Messenger
{
    public enum MessageType
    {
        Connection,
        Deconnection,
        Message,
        Erreur,
        Alerte
    }

    public enum UtilisateurStatut
    {
        Connecter,
        Indisponible,
        Occupe
    }

    public enum UtilisateurGroup
    {
        Connecter,
        Deconnecter,
        Indisponible,
        Occupe
    }

    public enum MessageAccess
    {
        Publique,
        Prive
    }
}
