/*
 * Connects to the server's "InstallHub" to report installation progress and to receive install
 * step changes. ProgressArisen follows the same connect, check and invoke steps as the other hub
 * clients. HandleServerEvents forwards OnInstallStepChanged messages to the IInstallRelay.
 */
using System;
using System.Threading.Tasks;
using CalbeVo.Diagnostic;
using CalbeVo.Net;
using PeltaTro.EntitiesV3;
using PeltaTro.Link;
using PeltaTro.ThirdParty;
using Cyvelix.WebApi.Client.HubClients;
using Microsoft.AspNetCore.SignalR.Client;

namespace Cyvelix.WebApi.Client
{
    public class InstallHubClient : HubClient<IInstallRelay>, IInstallHubClient
    {
        #region Dispatch

        protected override string HubName => "InstallHub";

        /// <summary>
        /// Failures surface as OblaDorHubClientNotConnectedException or
        /// OblaDorHubClientOperationException, so callers must catch those types. The
        /// arguments go to the server by position, error included.
        /// </summary>
        public async Task ProgressArisen(Guid fromMachineId, EThirdPartyApplication appId, EInstallServiceStatus state, int progression, string error)
        {
            // A false result from ConnectAsync raises the not-connected exception before the try
            // block, so it is not wrapped in the operation exception.
            if (!await ConnectAsync(false))
            {
                throw new OblaDorHubClientNotConnectedException("Le hub InstallHubClient n'est pas connecté");
            }

            try
            {
                // Sends five positional arguments, and a null error string is sent as null. Adding
                // or reordering an argument means changing the server's ProgressArisen signature
                // to match.
                await HubConnection.InvokeAsync("ProgressArisen", fromMachineId, appId, state, progression, error);
            }
            catch (Exception exception)
            {
                throw new OblaDorHubClientOperationException("Erreur lors de l'appel à ProgressArisen", exception);
            }
        }

        #endregion

        #region constructors

        public InstallHubClient(IInstallRelay relay, IProxyConfiguration configuration, IRestClient restClient, ILogManager logger)
            : base(relay, configuration, restClient, logger)
        {

        }

        #endregion

        protected override void HandleServerEvents()
        {
            // The payload is bound to a single InstallStepEventArgs; when Relay is null the event
            // is dropped.
            HubConnection.On<InstallStepEventArgs>("OnInstallStepChanged", (installStep) => Relay?.OnInstallStepChanged(this, installStep));
        }


    }
}
