/*
 * Receives quote notifications from the server's "FeedjiHub" and forwards them to an IFeedjiRelay;
 * this client sends nothing to the server itself.
 */
using CalbeVo.Diagnostic;
using CalbeVo.Net;
using PeltaTro.ThirdParty.Feedji;
using Cyvelix.WebApi.Client.HubClients;
using Microsoft.AspNetCore.SignalR.Client;

namespace Cyvelix.WebApi.Client
{
    public class FeedjiHubClient : HubClient<IFeedjiRelay>, IFeedjiHubClient
    {
        #region Dispatch

        protected override string HubName => "FeedjiHub";

        #endregion

        #region constructors

        public FeedjiHubClient(IFeedjiRelay relay, IProxyConfiguration configuration, IRestClient restClient, ILogManager logger)
            : base(relay, configuration, restClient, logger)
        {

        }

        #endregion

        protected override void HandleServerEvents()
        {
            // Both events carry one FeedjiDevis, and the two server names map to different relay
            // methods. A null Relay makes either handler do nothing.
            HubConnection.On<FeedjiDevis>("OnChangeDevis", (devis) => Relay?.OnDevisChanged(this, devis));
            HubConnection.On<FeedjiDevis>("OnNewDevis", (devis) => Relay?.OnDevisCreated(this, devis));
        }
    }
}
