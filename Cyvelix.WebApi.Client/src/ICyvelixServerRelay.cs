/*
 * Lists what the agenda and patient hub delivers: ten On methods, each paired with an event, all
 * taking a sender first. Apart from OnBtrieveInitializeFailed, they mirror the Async calls of
 * ICyvelixHubClient.
 */
namespace Cyvelix.WebApi.Client
{
    using System;
    using PeltaTro.EntitiesV3;
    using Cyvelix.WebApi.Client.HubClients;

    public interface ICyvelixServerRelay : IHubRelay
    {
        /// <summary>
        /// Named Open, but it matches ShowAgendaAsync on the client and the ShowAgenda event;
        /// machineId may be null.
        /// </summary>
        void OnOpenAgenda(object sender, uint practitionerPosition, Rdv preset, DateTime showDay, Guid? machineId);
        event DelegateOnShowAgendaHandler ShowAgenda;

        void OnAppointementCreated(object sender, Rdv appointement);
        event DelegateOnAppointementCreatedHandler AppointementCreated;

        /// <summary>
        /// The second appointment is the modified one, matching newAppointement on the client call.
        /// </summary>
        void OnAppointementUpdated(object sender, Rdv oldAppointement, Rdv modifiedAppointement);
        event DelegateOnAppointementUpdatedHandler AppointementUpdated;

        void OnStatusOfAppointementUpdated(object sender, Rdv appointement, EnumRdvFlags oldStatus);
        event DelegateOnStatusOfAppointementUpdatedHandler StatusOfAppointementUpdated;

        void OnAppointementDeleted(object sender, Rdv appointement);
        event DelegateOnAppointementDeletedHandler AppointementDeleted;

        /// <summary>
        /// Has no counterpart on ICyvelixHubClient, and unlike the other machine ids here this one
        /// is not nullable.
        /// </summary>
        void OnBtrieveInitializeFailed(object sender, Guid machineId);
        event DelegateOnBtrieveInitFailedHandler BtrieveInitializeFailed;

        /// <summary>
        /// Matches ShowPatientFolderAsync on the client despite its Open name.
        /// </summary>
        void OnOpenPatientFolder(object sender, uint patientId, Guid? machineId);
        event DelegateOnShowPatientFolderHandler ShowPatientFolder;

        void OnPatientCreated(object sender, uint patientId);
        event DelegateOnPatientCreatedHandler PatientCreated;

        void OnPatientUpdated(object sender, uint patientId, uint newPatientId);
        event DelegateOnPatientUpdatedHandler PatientUpdated;

        void OnPatientDeleted(object sender, uint patientId);
        event DelegateOnPatientDeletedHandler PatientDeleted;
    }
}
