/*
 * Base class for SignalR hub clients: a subclass supplies the hub name and registers its server
 * event handlers, and this class builds the connection, tracks its state and reconnects. The
 * constructor rejects an empty server address or hub name, and a token service shared by all
 * instances supplies the access token for each connection attempt. ConnectAsync builds the
 * connection, lets the subclass attach handlers, hooks Closed to retry every five seconds, then
 * starts it. State moves from DISCONNECTED to CONNECTING to CONNECTED and back through
 * TryConnectAsync, which raises the matching event.
 */
using CalbeVo.Diagnostic;
using CalbeVo.Net;
using Cyvelix.WebApi.Client.Services;
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.HubClients
{
    public abstract class HubClient<TRelay> : IHubClient<TRelay> where TRelay : IHubRelay
    {
        protected abstract string HubName { get; }

        protected abstract void HandleServerEvents();

        public string ServerUri { get; private set; }
        protected IProxyConfiguration Configuration { get; private set; }
        protected ILogManager Logger { get; private set; }
        /// <summary>
        /// Static: the first instance's configuration, client and logger build it, and later
        /// instances reuse it.
        /// </summary>
        private static ITokenService TokenService { get; set; }
        protected IRestClient RestClient { get; private set; }

        public TRelay Relay { get; private set; }
        public EHubClientState ConnectionState { get; private set; }

        public HubClient(TRelay relayService, IProxyConfiguration configuration, IRestClient restClient, ILogManager logger)
        {
            Relay = relayService;
            Configuration = configuration;
            Logger = logger;
            RestClient = restClient;
            TokenService = TokenService??new TokenService(configuration, restClient, logger);

            ServerUri = Configuration.Uri?.ToString();

            if (string.IsNullOrWhiteSpace(ServerUri))
            {
                throw new ArgumentException("L'adresse du serveur ne peut pas être null ou vide");
            }

            // HubName is read during base construction, so an override must not depend on the
            // subclass constructor having run.
            if (string.IsNullOrWhiteSpace(HubName))
            {
                throw new ArgumentException("Le nom de serveur SignalR ne peut pas être null ou vide");
            }
        }

        protected HubConnection HubConnection { get; set; }

        public async Task<bool> ConnectAsync(bool waitTillConnectionEstablished = false)
        {
            // Only a disconnected client builds a new connection; while CONNECTING or CONNECTED it
            // returns true at once.
            if (ConnectionState == EHubClientState.DISCONNECTED)
            {
                try
                {
                    HubConnection = new HubConnectionBuilder()
                        .WithUrl(Path.Combine(ServerUri, HubName), options =>
                        {
                            options.AccessTokenProvider = () => TokenService.GetWebApiFullAccessTokenAsync();
                        })
                        .Build();

                    // Must come after Build, because subclasses register their handlers on
                    // HubConnection.
                    HandleServerEvents();

                    // After any close, the client retries every 5 s without limit until a start
                    // succeeds, whatever waitTillConnectionEstablished was.
                    HubConnection.Closed += async exception =>
                    {
                        ConnectionState = EHubClientState.DISCONNECTED;
                        OnDisconnected?.Invoke();

                        if (exception != null)
                        {
                            OnError?.Invoke(exception);
                        }

                        while (!await TryConnectAsync())
                        {
                            await Task.Delay(5000);
                        }
                    };

                    // With waitTillConnectionEstablished false, one attempt is made; with true,
                    // attempts repeat every 5 s until one succeeds.
                    while (!await TryConnectAsync() && waitTillConnectionEstablished)
                        await Task.Delay(5000);

                    return ConnectionState == EHubClientState.CONNECTED;
                }
                catch (Exception ex)
                {
                    // Reached for errors while building or wiring the connection; StartAsync
                    // failures are handled inside TryConnectAsync.
                    OnConnectionFailed?.Invoke(ex);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Makes one start attempt, updates the state and raises OnConnected or OnConnectionFailed;
        /// it returns false instead of throwing.
        /// </summary>
        private async Task<bool> TryConnectAsync()
        {
            try
            {
                ConnectionState = EHubClientState.CONNECTING;
                await HubConnection.StartAsync();
                ConnectionState = EHubClientState.CONNECTED;
                OnConnected?.Invoke();
                return true;
            }
            catch (Exception ex)
            {
                ConnectionState = EHubClientState.DISCONNECTED;
                OnConnectionFailed?.Invoke(ex);
                return false;
            }
        }

        public event DelegateConnectedEventHandler OnConnected;
        public event DelegateConnectionLostEventHandler OnDisconnected;
        public event DelegateConnectionFailedEventHandler OnConnectionFailed;
        public event DelegateErrorEventHandler OnError;
    }
}
