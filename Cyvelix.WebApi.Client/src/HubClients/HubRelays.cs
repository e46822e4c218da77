/*
 * Declares the callback shapes and interfaces through which hub clients hand server pushes to the
 * rest of the program, grouped in regions by hub. Each client interface closes IHubClient over one
 * relay type, so the relay chosen fixes which events that client surfaces. IFeedjiRelay and
 * IInstallRelay pair each event with an On method taking the same arguments. IHubRelay and
 * IOblaDorServerRelay declare no members of their own and only tag a type as a relay.
 */
using System;
using PeltaTro;
using PeltaTro.EntitiesV3;
using PeltaTro.Link;
using PeltaTro.OblaDor;
using PeltaTro.ThirdParty;
using PeltaTro.ThirdParty.Feedji;
using Cyvelix.WebApi.Client.HubClients;
using Cyvelix.WebApi.Client.HubClients.OblaDor;

namespace Cyvelix.WebApi.Client.HubClients
{
    /// <summary>
    /// Marker of the relays handed to the hub clients: the object whose events deliver what the
    /// server pushes.
    /// </summary>
    public interface IHubRelay
    {
    }

    /// <summary>
    /// Connection-level callbacks: the first two carry no data, and the last two carry the
    /// exception in question.
    /// </summary>
    public delegate void DelegateConnectedEventHandler();
    public delegate void DelegateConnectionLostEventHandler();
    public delegate void DelegateConnectionFailedEventHandler(Exception exception);
    public delegate void DelegateErrorEventHandler(Exception exception);
}

namespace Cyvelix.WebApi.Client.HubClients.OblaDor
{
    /// <summary>
    /// Declared in its own nested namespace, apart from the other client interfaces, and bound to
    /// the waiting-room server relay.
    /// </summary>
    public interface IOblaDorWaitingRoomHubClient : IHubClient<IOblaDorWaitingRoomServerRelay>
    {
    }
}

namespace Cyvelix.WebApi.Client
{
    #region CyvelixHub

    /// <summary>
    /// The machine id is nullable here and in DelegateOnShowPatientFolderHandler, while
    /// DelegateOnBtrieveInitFailedHandler requires one.
    /// </summary>
    public delegate void DelegateOnShowAgendaHandler(object sender, uint practitionerPosition, Rdv preset, DateTime showDay, Guid? machineId);
    public delegate void DelegateOnAppointementCreatedHandler(object sender, Rdv appointement);
    /// <summary>
    /// Carries both oldAppointement and modifiedAppointement, so a handler can compare them; the
    /// status handler below carries only the old flags next to the appointment.
    /// </summary>
    public delegate void DelegateOnAppointementUpdatedHandler(object sender, Rdv oldAppointement, Rdv modifiedAppointement);
    public delegate void DelegateOnStatusOfAppointementUpdatedHandler(object sender, Rdv appointement, EnumRdvFlags oldStatus);
    public delegate void DelegateOnAppointementDeletedHandler(object sender, Rdv appointement);
    public delegate void DelegateOnBtrieveInitFailedHandler(object sender, Guid machineId);
    public delegate void DelegateOnShowPatientFolderHandler(object sender, uint patientId, Guid? machineId);
    public delegate void DelegateOnPatientCreatedHandler(object sender, uint patientId);
    /// <summary>
    /// Gets two ids, patientId and newPatientId, where the created and deleted handlers get only
    /// one.
    /// </summary>
    public delegate void DelegateOnPatientUpdatedHandler(object sender, uint patientId, uint newPatientId);
    public delegate void DelegateOnPatientDeletedHandler(object sender, uint patientId);

    #endregion

    #region OblaDorProcessHub

    /// <summary>
    /// Relay of the "OblaDorProcessHub" client: its events come through IOblaDorServerStateRelay
    /// and IOblaDorServerCommunicationRelay.
    /// </summary>
    public interface IOblaDorServerRelay : IHubRelay
    {
    }

    public delegate void DelegateCreatedEntryHandler(object sender, Entry entry);
    public delegate void DelegateUpdatedEntryHandler(object sender, Entry entry);
    /// <summary>
    /// Deletion passes only the entry id, where creation and update pass the whole entry.
    /// </summary>
    public delegate void DelegateDeletedEntryHandler(object sender, int entryId);
    public delegate void DelegateAreaCreatedHandler(object sender, Area area, PersonBaseModel origin);
    public delegate void DelegateWarnUnableToCreatedHandler(object sender, Area area, PersonBaseModel origin, Warning wKind);
    /// <summary>
    /// Gives the area by id together with the remaining time as a TimeSpan.
    /// </summary>
    public delegate void DelegateCountDownHandler(object sender, int areaId, TimeSpan remainingTime);
    public delegate void DelegateUpdatedAreaProcessEntryHandler(object sender, AreaProcessEntry processEntry);
    public delegate void DelegateUpdatedAreaProcessHandler(object sender, AreaProcess areaProcess);
    public delegate void DelegatePatientInCallBackListHasBeenUpdated(object sender, CallBackPatient callBackPatient);
    public delegate void DelegatePatientInCallBackListHasBeenCreated(object sender, CallBackPatient callBackPatient);
    public delegate void DelegateInviteHandler(object sender, AreaProcessEntry processEntry);
    public delegate void DelegateSmsCreditChanged(object sender, int practitionerPosition, int credit);

    #endregion

    #region RecallHub

    public delegate void DelegateRecallSettingsChanged(object sender, RecallSettings recallSettings);
    public delegate void DelegateRecallProcessCreated(object sender, RecallProcess recallProcess);

    /// <summary>
    /// Bound to IRecallRelay; the two recall delegates above carry the settings or the process as a
    /// whole.
    /// </summary>
    public interface IRecallHubClient : IHubClient<IRecallRelay>
    {
    }

    #endregion

    #region FeedjiHub

    public delegate void DelegateFeedjiDevisChanged(object sender, FeedjiDevis devis);
    public delegate void DelegateFeedjiDevisCreated(object sender, FeedjiDevis devis);

    /// <summary>
    /// Relay for quote events of the "FeedjiHub".
    /// </summary>
    public interface IFeedjiRelay : IHubRelay
    {
        /// <summary>
        /// Each On method takes the same sender and quote as the event it sits next to.
        /// </summary>
        void OnDevisChanged(object sender, FeedjiDevis devis);
        event DelegateFeedjiDevisCreated DevisChanged;

        void OnDevisCreated(object sender, FeedjiDevis devis);
        event DelegateFeedjiDevisChanged DevisCreated;
    }

    public interface IFeedjiHubClient : IHubClient<IFeedjiRelay>
    {
    }

    #endregion

    #region InstallHub

    /// <summary>
    /// Relay for the install-step changes of the "InstallHub".
    /// </summary>
    public interface IInstallRelay : IHubRelay
    {
        void OnInstallStepChanged(object sender, InstallStepEventArgs installStep);
        event DelegateInstallStepChanged InstallStepChanged;
    }

    public interface IInstallHubClient : IHubClient<IInstallRelay>
    {
        /// <summary>
        /// The only member that a client interface here adds to IHubClient. It passes the machine
        /// id, application, install status, a progression count and an error text, and returns a
        /// Task to await.
        /// </summary>
        System.Threading.Tasks.Task ProgressArisen(Guid fromMachineId, EThirdPartyApplication appId, EInstallServiceStatus state, int progression, string error);
    }

    #endregion
}
