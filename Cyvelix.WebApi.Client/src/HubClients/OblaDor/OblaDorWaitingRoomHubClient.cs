using CalbeVo.Diagnostic;
using CalbeVo.Net;
using Microsoft.AspNetCore.SignalR.Client;

namespace Cyvelix.WebApi.Client.HubClients.OblaDor
{
    public class OblaDorWaitingRoomHubClient : HubClient<IOblaDorWaitingRoomServerRelay>, IOblaDorWaitingRoomHubClient
    {
        public OblaDorWaitingRoomHubClient(IOblaDorWaitingRoomServerRelay relay, IProxyConfiguration configuration, IRestClient restClient, ILogManager logger)
            : base(relay, configuration, restClient, logger)
        { }
        
        protected override string HubName => "OblaDorWaitingRoomHub";

        /// <summary>
        /// Both events carry an optional practitioner index, which is passed to the relay as is.
        /// </summary>
        protected override void HandleServerEvents()
        {
            // Ask to user to refresh waiting room (when there is new waiting customer)
            HubConnection.On<int?>("RefreshWaitingRoom", pratIndex =>
            {
                Relay?.OnWaitingRoomAskRefresh(this, pratIndex);
            });

            // Ask to user to refresh waiting room Settings (icons, large icons ...)                
            HubConnection.On<int?>("RefreshWaitingRoomSettings", pratIndex =>
            {
                Relay?.OnWaitingRoomSettingsAskRefresh(this, pratIndex);
            });
        }
    }
}
