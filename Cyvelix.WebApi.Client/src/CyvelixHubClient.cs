/*
 * Connects the client to the server's "CyvelixHub" SignalR hub for agenda, patient and Btrieve
 * notifications. Each outgoing method first awaits ConnectAsync(false) from the HubClient base and
 * throws AgendaHubClientNotConnectedException when it returns false. It then invokes the hub
 * method with the same name minus the Async suffix, and any failure there becomes
 * AgendaHubClientOperationException. Incoming traffic goes the other way: HandleServerEvents
 * registers one handler per server event on HubConnection, and each handler passes the
 * deserialized arguments, with this client as sender, to the relay given to the constructor. When
 * Relay is null these handlers do nothing.
 */
using System;
using System.Security;
using System.Threading.Tasks;
using CalbeVo.Diagnostic;
using CalbeVo.Net;
using PeltaTro;
using PeltaTro.EntitiesV3;
using Cyvelix.WebApi.Client.HubClients;
using Microsoft.AspNetCore.SignalR.Client;

namespace Cyvelix.WebApi.Client
{
    /// <summary>
    /// Client for the "CyvelixHub" hub. Outgoing methods push agenda and patient events to the
    /// server; the handlers registered in HandleServerEvents pass events from the server on to the
    /// relay.
    /// </summary>
    public class CyvelixHubClient : HubClient<ICyvelixServerRelay>, ICyvelixHubClient
    {
        #region Dispatch

        /// <summary>
        /// Server hub name given to the HubClient base; the hub clients in this namespace differ
        /// mainly in this value, their handlers and their outgoing calls.
        /// </summary>
        protected override string HubName => "CyvelixHub";       

        #region Agenda events

        /// <summary>
        /// Asks the server to show an agenda. machineId may be null. SignalR sends the four
        /// arguments by position, so this order must match the parameters of the server's
        /// ShowAgenda method.
        /// </summary>
        public async Task ShowAgendaAsync(uint practitionerPosition, Rdv preset, DateTime showDay, Guid? machineId)
        {
            // A false result from ConnectAsync raises the not-connected exception before the try
            // block, so the caller gets it unwrapped and not as an operation exception.
            if (!await ConnectAsync(false))
            {
                throw new AgendaHubClientNotConnectedException("Le hub n'est pas encore connecté");
            }

            try
            {
                await HubConnection.InvokeAsync("ShowAgenda", practitionerPosition, preset, showDay, machineId);
            }
            catch (Exception exception)
            {
                // Any failure of the invocation, including an error reported back by the server,
                // is rethrown as AgendaHubClientOperationException with the original exception as
                // inner exception.
                throw new AgendaHubClientOperationException("Erreur lors de l'appel à ShowAgendaAsync", exception);
            }
        }

        public async Task AppointementCreatedAsync(Rdv appointement)
        {
            if (!await ConnectAsync(false))
            {
                throw new AgendaHubClientNotConnectedException("Le hub n'est pas encore connecté");
            }

            try
            {
                await HubConnection.InvokeAsync("AppointementCreated", appointement);
            }
            catch (Exception exception)
            {
                throw new AgendaHubClientOperationException("Erreur lors de l'appel à AppointementCreatedAsync", exception);
            }
        }

        /// <summary>
        /// Sends both versions of the appointment, old first and new second; the
        /// OnUpdateAppointement handler receives them in that same order.
        /// </summary>
        public async Task AppointementUpdatedAsync(Rdv oldAppointement, Rdv newAppointement)
        {
            if (!await ConnectAsync(false))
            {
                throw new AgendaHubClientNotConnectedException("Le hub n'est pas encore connecté");
            }

            try
            {
                await HubConnection.InvokeAsync("AppointementUpdated", oldAppointement, newAppointement);
            }
            catch (Exception exception)
            {
                throw new AgendaHubClientOperationException("Erreur lors de l'appel à AppointementUpdatedAsync", exception);
            }
        }

        /// <summary>
        /// Passes the previous EnumRdvFlags value after the appointment, the same order the
        /// OnStatusUpdateAppointement handler expects.
        /// </summary>
        public async Task StatusOfAppointementUpdatedAsync(Rdv appointement, EnumRdvFlags oldStatus)
        {
            if (!await ConnectAsync(false))
            {
                throw new AgendaHubClientNotConnectedException("Le hub n'est pas encore connecté");
            }

            try
            {
                await HubConnection.InvokeAsync("StatusOfAppointementUpdated", appointement, oldStatus);
            }
            catch (Exception exception)
            {
                throw new AgendaHubClientOperationException("Erreur lors de l'appel à StatusOfAppointementUpdatedAsync", exception);
            }
        }

        public async Task AppointementDeletedAsync(Rdv appointement)
        {
            if (!await ConnectAsync(false))
            {
                throw new AgendaHubClientNotConnectedException("Le hub n'est pas encore connecté");
            }

            try
            {
                await HubConnection.InvokeAsync("AppointementDeleted", appointement);
            }
            catch (Exception exception)
            {
                throw new AgendaHubClientOperationException("Erreur lors de l'appel à AppointementDeletedAsync", exception);
            }
        }

        /// <summary>
        /// Registers the agenda handlers. Each On call binds a server event name to a lambda whose
        /// type parameters must match the count, order and types of the arguments the server sends,
        /// or the message cannot be bound.
        /// </summary>
        private void HandleAgendaEvents()
        {
            // The server sends the day before the preset, the reverse of ShowAgendaAsync's
            // argument order, so this lambda swaps them back when calling OnOpenAgenda.
            HubConnection.On<uint, DateTime, Rdv, Guid?>("OnOpenAgenda", (practitionerPosition, showDay, preset, machineId) =>
                                                                          Relay?.OnOpenAgenda(this, practitionerPosition, preset, showDay, machineId));

            // Incoming event names differ from the outgoing ones and from the relay methods, so
            // OnNewAppointement pairs with OnAppointementCreated on the relay.
            HubConnection.On<Rdv>("OnNewAppointement", (rdv) => Relay?.OnAppointementCreated(this, rdv));
            HubConnection.On<Rdv, Rdv>("OnUpdateAppointement", (oldAppointement, modifiedAppointement) => Relay?.OnAppointementUpdated(this, oldAppointement, modifiedAppointement));
            HubConnection.On<Rdv, EnumRdvFlags>("OnStatusUpdateAppointement", (appointement, oldStatus) => Relay?.OnStatusOfAppointementUpdated(this, appointement, oldStatus));
            HubConnection.On<Rdv>("OnDeleteAppointement", (appointement) => Relay?.OnAppointementDeleted(this, appointement));

        }

        #endregion

        #region Patient events

        /// <summary>
        /// Asks the server to open a patient folder; a null machineId is sent as null.
        /// </summary>
        public async Task ShowPatientFolderAsync(uint patientId, Guid? machineId)
        {
            if (!await ConnectAsync(false))
            {
                throw new AgendaHubClientNotConnectedException("Le hub n'est pas encore connecté");
            }

            try
            {
                await HubConnection.InvokeAsync("ShowPatientFolder", patientId, machineId);
            }
            catch (Exception exception)
            {
                throw new AgendaHubClientOperationException("Erreur lors de l'appel à ShowPatientFolderAsync", exception);
            }
        }

        public async Task PatientCreatedAsync(uint patientId)
        {
            if (!await ConnectAsync(false))
            {
                throw new AgendaHubClientNotConnectedException("Le hub n'est pas encore connecté");
            }

            try
            {
                await HubConnection.InvokeAsync("PatientCreated", patientId);
            }
            catch (Exception exception)
            {
                throw new AgendaHubClientOperationException("Erreur lors de l'appel à PatientCreatedAsync", exception);
            }
        }

        /// <summary>
        /// Sends patientId first and newPatientId second; OnUpdatePatient delivers the pair to
        /// OnPatientUpdated in the same order.
        /// </summary>
        public async Task PatientUpdatedAsync(uint patientId, uint newPatientId)
        {
            if (!await ConnectAsync(false))
            {
                throw new AgendaHubClientNotConnectedException("Le hub n'est pas encore connecté");
            }

            try
            {
                await HubConnection.InvokeAsync("PatientUpdated", patientId, newPatientId);
            }
            catch (Exception exception)
            {
                throw new AgendaHubClientOperationException("Erreur lors de l'appel à PatientUpdatedAsync", exception);
            }
        }

        public async Task PatientDeletedAsync(uint patientId)
        {
            if (!await ConnectAsync(false))
            {
                throw new AgendaHubClientNotConnectedException("Le hub n'est pas encore connecté");
            }

            try
            {
                await HubConnection.InvokeAsync("PatientDeleted", patientId);
            }
            catch (Exception exception)
            {
                throw new AgendaHubClientOperationException("Erreur lors de l'appel PatientDeletedAsync", exception);
            }
        }

        /// <summary>
        /// Registers the patient handlers. Patient ids are bound as uint, so the server must send
        /// values that fit an unsigned 32-bit integer.
        /// </summary>
        private void HandlePatientEvents()
        {
            HubConnection.On<uint, Guid?>("OnOpenPatientFolder", (patientId, machineId) => Relay?.OnOpenPatientFolder(this, patientId, machineId));

            HubConnection.On<uint>("OnCreatePatient", (patientId) => Relay?.OnPatientCreated(this, patientId));
            HubConnection.On<uint, uint>("OnUpdatePatient", (patientId, newPatientId) => Relay?.OnPatientUpdated(this, patientId, newPatientId));
            HubConnection.On<uint>("OnDeletePatient", (patientId) => Relay?.OnPatientDeleted(this, patientId));
        }

        #endregion

        #region Btrieve events

        /// <summary>
        /// Btrieve has only an incoming event. Its machine id is a non-nullable Guid, unlike the
        /// Guid? used by the agenda and patient events.
        /// </summary>
        private void HandleBtrieveEvents()
        {
            HubConnection.On<Guid>("OnBtrieveInitializeFailed", (machineId) => Relay?.OnBtrieveInitializeFailed(this, machineId));
        }

        #endregion


        #endregion

        /// <summary>
        /// All four dependencies go straight to the HubClient base; this class keeps no state of
        /// its own.
        /// </summary>
        public CyvelixHubClient(ICyvelixServerRelay relay, IProxyConfiguration configuration, IRestClient restClient, ILogManager logger)
            : base(relay, configuration, restClient, logger)
        {
        }

        /// <summary>
        /// Registers the handlers of all three groups on HubConnection, which must already exist
        /// when this runs. Registering again on the same connection would add a second handler per
        /// event, and each would be called for every message.
        /// </summary>
        protected override void HandleServerEvents()
        {
            HandleAgendaEvents();
            HandlePatientEvents();
            HandleBtrieveEvents();
        }
    }

    /// <summary>
    /// Settable holder for the hub endpoint; Uri stays null until a caller assigns it.
    /// </summary>
    public class CyvelixProxyConfiguration : IProxyConfiguration
    {
        public Uri Uri { get; set; }

        public CyvelixProxyConfiguration()
        {
        }

    }

}
