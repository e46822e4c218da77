using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.HubClients;
using PeltaTro.OblaDor;

namespace OblaDor.Sms.Presentation.ViewModel
{
    /// <summary>
    /// Hands the recall hub's messages (settings changed, recall process created) to whoever
    /// listens to its events.
    /// </summary>
    public class RecallRelay : IRecallRelay
    {
        public event DelegateRecallSettingsChanged RecallSettingsChanged;
        public event DelegateRecallProcessCreated RecallProcessCreated;

        public void OnRecallSettingsChanged(object sender, RecallSettings recallSettings)
        {
            RecallSettingsChanged?.Invoke(sender, recallSettings);
        }

        public void OnRecallProcessCreated(object sender, RecallProcess recallProcess)
        {
            RecallProcessCreated?.Invoke(sender, recallProcess);
        }
    }
}
