/*
 * Outgoing side of the agenda and patient hub. Each Async method here has a matching On method on
 * ICyvelixServerRelay with the same parameters plus a sender, and that relay is reached through
 * the inherited Relay property.
 */
namespace Cyvelix.WebApi.Client
{
    using System;
    using System.Threading.Tasks;
    using PeltaTro.EntitiesV3;
    using Cyvelix.WebApi.Client.HubClients;

    /// <summary>
    /// Hub client for agenda and patient events; incoming notifications surface through the relay
    /// events of ICyvelixServerRelay.
    /// </summary>
    public interface ICyvelixHubClient : IHubClient<ICyvelixServerRelay>
    {
        Task ShowAgendaAsync(uint practitionerPosition, Rdv preset, DateTime showDay, Guid? machineId);

        Task AppointementCreatedAsync(Rdv appointement);

        Task AppointementUpdatedAsync(Rdv oldAppointement, Rdv newAppointement);

        Task StatusOfAppointementUpdatedAsync(Rdv appointement, EnumRdvFlags oldStatus);

        Task AppointementDeletedAsync(Rdv appointement);

        Task ShowPatientFolderAsync(uint patientId, Guid? machineId);

        Task PatientCreatedAsync(uint patientId);

        /// <summary>
        /// Takes both the old and the new patient id, the same pair that OnPatientUpdated receives.
        /// </summary>
        Task PatientUpdatedAsync(uint patientId, uint newPatientId);

        Task PatientDeletedAsync(uint patientId);
    }
}
