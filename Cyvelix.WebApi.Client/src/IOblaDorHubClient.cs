namespace Cyvelix.WebApi.Client
{
    using System;
    using System.Threading.Tasks;
    using PeltaTro.OblaDor;
    using Cyvelix.WebApi.Client.HubClients;

    /// <summary>
    /// Hub client for short-notice cancellation handling; its replies come through
    /// IOblaDorServerRelay.
    /// </summary>
    public interface IOblaDorHubClient : IHubClient<IOblaDorServerRelay>
    {

        /// <summary>
        /// Récupère la disponibilité d'une case pour ensuite proposer l'invitation
        /// </summary>
        Task CancellationArisenAsync(DateTime areaDate_utc, int duration_minute, int practitionerIndex, int fauteuilIndex, string originExternalId, string originName, string originFirstName, string originPhoneNumber, string originId);

        /// <summary>
        /// Same slot arguments as CancellationArisenAsync, but the origin is given by an int smsId
        /// and not a string id.
        /// </summary>
        Task ConfirmationArisenAsync(DateTime areaDate_utc, int duration_minute, int practitionerIndex, int fauteuilIndex, string originExternalId, string originName, string originFirstName, string originPhoneNumber, int smsId);

        /// <summary>
        /// Both methods take the id of the area whose process is resumed or cancelled.
        /// </summary>
        Task ResumeProcessAsync(int areaId);
        Task CancelProcessAsync(int areaId);

        /// <summary>
        /// Pushes a practitioner's SMS credit; the relay reports it back through SmsCreditChanged.
        /// </summary>
        Task SmsCreditUpdateAsync(int practitionerIndex, int credit);
    }
}
