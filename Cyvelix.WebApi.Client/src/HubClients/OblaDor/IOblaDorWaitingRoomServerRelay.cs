/*
 * Declares the waiting-room relay: two On methods, each paired with an event of the shared
 * delegate type, whose nullable pratIndex lets a call name no practitioner.
 */
using PeltaTro.OblaDor;

namespace Cyvelix.WebApi.Client.HubClients.OblaDor
{
    public delegate void DelegateAskRefreshHandler(object sender, int? pratIndex);

    public interface IOblaDorWaitingRoomServerRelay : IHubRelay
    {
        void OnWaitingRoomAskRefresh(object sender, int? pratIndex);
        event DelegateAskRefreshHandler RefreshAsked;

        void OnWaitingRoomSettingsAskRefresh(object sender, int? pratIndex);
        event DelegateAskRefreshHandler SettingsRefreshAsked;
    }
}
