namespace Cyvelix.WebApi.Client.HubClients
{
    /// <summary>
    /// The numbers are set explicitly, so stored or compared values keep their meaning if members
    /// are reordered.
    /// </summary>
    public enum EHubClientState
    {
        DISCONNECTED = 0,   // [0] le client est déconnecté
        CONNECTING = 1,     // [1] le client est en cours de connexion
        CONNECTED = 2      // [2] le client est connecté
    }
}
