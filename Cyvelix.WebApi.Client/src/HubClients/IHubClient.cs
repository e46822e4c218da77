namespace Cyvelix.WebApi.Client.HubClients
{
    using System.Threading.Tasks;

    /// <summary>
    /// TRelay is the relay whose events deliver what the server pushes to this client.
    /// </summary>
    public interface IHubClient<TRelay>
        where TRelay: IHubRelay
    {
        /// <summary>
        /// Renvoi l'uri and scheme du serveur
        /// </summary>
        string ServerUri { get; }

        /// <summary>
        /// Représente la connexion en cours
        /// </summary>
        EHubClientState ConnectionState { get; }
        
        /// <summary>
        /// Se connecter au serveur
        /// </summary>
        /// <param name="waitTillConnectionEstablished">Attendre l'établissement de la connexion pour revenir</param>
        Task<bool> ConnectAsync(bool waitTillConnectionEstablished = false);

        /// <summary>
        /// Evènement lorsque la connexion a été établie
        /// </summary>
        event DelegateConnectedEventHandler OnConnected;

        /// <summary>
        /// Evènement lorsque la connexion a été perdue
        /// </summary>
        event DelegateConnectionLostEventHandler OnDisconnected;

        /// <summary>
        /// Evènement lorsque la tentative de connexion échoue
        /// </summary>
        event DelegateConnectionFailedEventHandler OnConnectionFailed;

        #region Exceptions

        /// <summary>
        /// Evènement levé lorsqu'une erreur a été levée
        /// </summary>
        event DelegateErrorEventHandler OnError;

        #endregion Exceptions

        /// <summary>
        /// Subscribe to the relay events to receive server notifications.
        /// </summary>
        TRelay Relay { get; }
    }
}
