/*
 * Builds one client workstation for the short-notice list tests. The constructor creates every
 * REST service and the OblaDor hub client from one proxy configuration and one RestClient on the
 * given URI, and List, ProcessArea and Editor each return a new view model wired to those same
 * instances. Two machines on one URI therefore act as separate workstations that share a server.
 * Eventually polls a condition so tests can wait for hub pushes and asynchronous loads, and
 * StateRelay re-raises each server state event so tests can subscribe to it through Relay.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using CalbeVo.Net;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.Services;
using PeltaTro;
using PeltaTro.OblaDor;
using ShortNoticeList;
using ShortNoticeList.Model;
using ShortNoticeList.Presentation;
using ShortNoticeList.ViewModel;

namespace Tests.ShortNoticeList
{
    /// <summary>
    /// One workstation of the short-notice list, its services and hub client made as the locator
    /// registers them, on the stand-in's address.
    /// </summary>
    internal sealed class ShortNoticeListMachine
    {
        // One log for the process, as SCLogManager.CurrentContext is in the program.
        private static readonly SCLogManager SharedLog = new SCLogManager(Path.Combine(Path.GetTempPath(), "ShortNoticeList_tests.log"));

        public ShortNoticeListMachine(Uri uri)
        {
            // Every service of this machine shares this configuration and this RestClient.
            var configuration = new OblaDorProxyConfiguration { Uri = uri };
            var rest = new RestClient();
            Entries = new EntryService(configuration, rest, Logger);
            Areas = new AreaService(configuration, rest, Logger);
            AreaProcesses = new AreaProcessService(configuration, rest, Logger);
            Patients = new PatientService(configuration, rest, Logger);
            Practitioners = new PractitionerService(configuration, rest, Logger);
            Sms = new SmsService(configuration, rest, Logger);
            // Relay's property initializer runs before the constructor body, so the hub client
            // already receives the StateRelay instance here.
            Hub = new OblaDorHubClient(Relay, configuration, rest, Logger);
            ProcessEntries = new AreaProcessEntriesService(configuration, rest, Logger);
            Settings = new SettingsService(configuration, rest, Logger);
            // The Cyvelix hub gets its own configuration object and a new CyvelixServerRelay
            // rather than the StateRelay, so its events cannot be observed through Relay.
            CyvelixHub = new CyvelixHubClient(new CyvelixServerRelay(), new CyvelixProxyConfiguration { Uri = uri }, rest, Logger);
        }

        /// <summary>
        /// Every machine returns the same static log, so two machines in one test write to one
        /// file.
        /// </summary>
        public SCLogManager Logger => SharedLog;
        public EntryService Entries { get; }
        public AreaService Areas { get; }
        public AreaProcessService AreaProcesses { get; }
        public PatientService Patients { get; }
        public PractitionerService Practitioners { get; }
        public SmsService Sms { get; }
        public AreaProcessEntriesService ProcessEntries { get; }
        public SettingsService Settings { get; }
        public IOblaDorServerStateRelay Relay { get; } = new StateRelay();
        public OblaDorHubClient Hub { get; }
        public CyvelixHubClient CyvelixHub { get; }

        /// <summary>
        /// Nothing is cached: each call builds a new list view model over this machine's services
        /// and hub.
        /// </summary>
        public ShortNoticeListViewModel List()
            => new ShortNoticeListViewModel(Entries, Sms, Areas, AreaProcesses, Hub, CyvelixHub, Logger);

        public ProcessAreaViewModel ProcessArea()
            => new ProcessAreaViewModel(Hub, Areas, ProcessEntries, Sms, Practitioners, Settings, Logger);

        /// <summary>
        /// Each editor gets a new CyvelixEntitiesService over this machine's practitioner and
        /// patient services.
        /// </summary>
        public EntryEditorViewModel Editor()
            => new EntryEditorViewModel(Entries, new CyvelixEntitiesService(Practitioners, Patients), Logger);

        /// <summary>
        /// Waits until the condition holds, at most the given time.
        /// </summary>
        public static async Task<bool> Eventually(Func<bool> condition, int seconds = 20)
        {
            // The loop checks the condition about every 100 ms until the deadline, so the default
            // 20 seconds allows roughly 200 checks; the final check after the loop still reports a
            // condition that became true during the last delay.
            var deadline = DateTime.UtcNow.AddSeconds(seconds);
            while (DateTime.UtcNow < deadline)
            {
                if (condition())
                    return true;
                await Task.Delay(100);
            }
            return condition();
        }

        /// <summary>
        /// The relay of the list's hub client: raises each state event as the program's
        /// OblaDorServerRelay does, but on the hub's thread (that one moves to the WPF UI thread
        /// first, which Mono's dispatcher cannot do).
        /// </summary>
        private class StateRelay : IOblaDorServerStateRelay
        {
            /// <summary>
            /// Each On method invokes its event with ?., so raising an event with no subscriber
            /// does nothing, and handlers run synchronously on the caller's thread.
            /// </summary>
            public void OnEntryCreated(object sender, Entry entry) => EntryCreated?.Invoke(sender, entry);
            public event DelegateCreatedEntryHandler EntryCreated;

            public void OnEntryUpdated(object sender, Entry entry) => EntryUpdated?.Invoke(sender, entry);
            public event DelegateUpdatedEntryHandler EntryUpdated;

            public void OnEntryDeleted(object sender, int entryId) => EntryDeleted?.Invoke(sender, entryId);
            public event DelegateDeletedEntryHandler EntryDeleted;

            public void OnAreaCreated(object sender, Area area, PersonBaseModel origin) => AreaCreated?.Invoke(sender, area, origin);
            public event DelegateAreaCreatedHandler AreaCreated;

            /// <summary>
            /// Warnings about an empty short-notice list surface as WarnUnableToCreate, the event
            /// the tests subscribe to for a cancellation that no entry fits.
            /// </summary>
            public void OnWarnEmptyShortNoticeList(object sender, Area area, PersonBaseModel origin, Warning wKind) => WarnUnableToCreate?.Invoke(sender, area, origin, wKind);
            public event DelegateWarnUnableToCreatedHandler WarnUnableToCreate;

            public void OnUpdateCountDownProcess(object sender, int areaId, TimeSpan remainingTime) => CountDownUpdate?.Invoke(sender, areaId, remainingTime);
            public event DelegateCountDownHandler CountDownUpdate;

            public void OnUpdateAreaProcessEntry(object sender, AreaProcessEntry processEntry) => UpdateAreaProcessEntry?.Invoke(sender, processEntry);
            public event DelegateUpdatedAreaProcessEntryHandler UpdateAreaProcessEntry;

            public void OnUpdateAreaProcess(object sender, AreaProcess areaProcess) => UpdateAreaProcess?.Invoke(sender, areaProcess);
            public event DelegateUpdatedAreaProcessHandler UpdateAreaProcess;

            public void OnPatientInCallBackListHasBeenUpdated(object sender, CallBackPatient callBackPatient) => PatientInCallBackListHasBeenUpdated?.Invoke(sender, callBackPatient);
            public event DelegatePatientInCallBackListHasBeenUpdated PatientInCallBackListHasBeenUpdated;

            public void OnPatientInCallBackListHasBeenCreated(object sender, CallBackPatient callBackPatient) => PatientInCallBackListHasBeenCreated?.Invoke(sender, callBackPatient);
            public event DelegatePatientInCallBackListHasBeenCreated PatientInCallBackListHasBeenCreated;
        }
    }
}
