/*
 * Relay for recall notifications: two On methods, each paired with an event carrying the same
 * settings or process object.
 */
using PeltaTro.OblaDor;
using Cyvelix.WebApi.Client.HubClients;

namespace Cyvelix.WebApi.Client
{
    public interface IRecallRelay : IHubRelay
    {
        void OnRecallSettingsChanged(object sender, RecallSettings recallSettings);
        event DelegateRecallSettingsChanged RecallSettingsChanged;

        void OnRecallProcessCreated(object sender, RecallProcess recallProcess);
        event DelegateRecallProcessCreated RecallProcessCreated;
    }
}
