/*
 * Receives recall notifications from the server's "RecallHub" and passes them to an IRecallRelay;
 * this client makes no outgoing calls.
 */
using CalbeVo.Diagnostic;
using CalbeVo.Net;
using PeltaTro.OblaDor;
using Cyvelix.WebApi.Client.HubClients;
using Microsoft.AspNetCore.SignalR.Client;

namespace Cyvelix.WebApi.Client
{
    public class RecallHubClient : HubClient<IRecallRelay>, IRecallHubClient
    {
        #region Dispatch

        protected override string HubName => "RecallHub";

        #endregion

        #region constructors

        public RecallHubClient(IRecallRelay relay, IProxyConfiguration configuration, IRestClient restClient, ILogManager logger)
            : base(relay, configuration, restClient, logger)
        {

        }

        #endregion

        protected override void HandleServerEvents()
        {
            // One handler covers settings changes and one covers new recall processes, each bound
            // to a single payload object; both do nothing when Relay is null.
            HubConnection.On<RecallSettings>("OnRecallSettingsChanged", (settings) => Relay?.OnRecallSettingsChanged(this, settings));
            HubConnection.On<RecallProcess>("OnRecallProcessCreated", (recallProcess) => Relay?.OnRecallProcessCreated(this, recallProcess));
        }
    }
}
