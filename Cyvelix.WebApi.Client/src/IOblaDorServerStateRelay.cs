namespace Cyvelix.WebApi.Client
{
    using System;
    using PeltaTro;
    using PeltaTro.OblaDor;
    

    /// <summary>
    /// Représente la couche de comunication entre un serveur OblaDor et un Client
    /// Il s'agit des états etc.
    /// </summary>
    /// <seealso cref="Cyvelix.WebApi.Client.IOblaDorServerRelay" />
    public interface IOblaDorServerStateRelay : IOblaDorServerRelay
    {
        /// <summary>
        /// Relay pour entry
        /// </summary>
        void OnEntryCreated(object sender, Entry entry);
        event DelegateCreatedEntryHandler EntryCreated;

        void OnEntryUpdated(object sender, Entry entry);
        event DelegateUpdatedEntryHandler EntryUpdated;

        /// <summary>
        /// Deletion passes only the entry id and not the Entry itself.
        /// </summary>
        void OnEntryDeleted(object sender, int entryId);
        event DelegateDeletedEntryHandler EntryDeleted;

        /// <summary>
        /// S'exécute lorsqu'une area est crée
        /// </summary>
        /// <param name="sender">Serveur à l'origine de l'action</param>
        /// <param name="area">Area créée</param>
        /// <param name="origin">Personne à l'origine de l'action</param>
        void OnAreaCreated(object sender, Area area, PersonBaseModel origin);

        /// <summary>
        /// Raised together with OnAreaCreated, carrying the area and the person at its origin.
        /// </summary>
        event DelegateAreaCreatedHandler AreaCreated;

        /// <summary>
        /// Sent in place of a creation when the short-notice list is empty; wKind tells which
        /// warning applies.
        /// </summary>
        void OnWarnEmptyShortNoticeList(object sender, Area area, PersonBaseModel origin, Warning wKind);
        event DelegateWarnUnableToCreatedHandler WarnUnableToCreate;

        /// <summary>
        /// remainingTime is the time left in the countdown of the area's process.
        /// </summary>
        void OnUpdateCountDownProcess(object sender, int areaId, TimeSpan remainingTime);
        event DelegateCountDownHandler CountDownUpdate;

        /// <summary>
        /// Reports a change to one entry in a process; the next pair reports the process as a
        /// whole.
        /// </summary>
        void OnUpdateAreaProcessEntry(object sender, AreaProcessEntry processEntry);
        event DelegateUpdatedAreaProcessEntryHandler UpdateAreaProcessEntry;

        void OnUpdateAreaProcess(object sender, AreaProcess areaProcess);
        event DelegateUpdatedAreaProcessHandler UpdateAreaProcess;


        /// <summary>
        /// Same signatures as in IOblaDorServerCommunicationRelay, so one handler can serve
        /// both relays.
        /// </summary>
        void OnPatientInCallBackListHasBeenUpdated(object sender, CallBackPatient callBackPatient);
        event DelegatePatientInCallBackListHasBeenUpdated PatientInCallBackListHasBeenUpdated;

        void OnPatientInCallBackListHasBeenCreated(object sender, CallBackPatient callBackPatient);
        event DelegatePatientInCallBackListHasBeenCreated PatientInCallBackListHasBeenCreated;
    }
}
