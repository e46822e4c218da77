/*
 * This is a COM service that connects the desktop host to the Cyvelix web API and its hubs for
 * appointments, patients, imaging bridges, quotes, recalls, the short-notice list, SMS and Feedji.
 * Init builds the clients once from the servers register and joins three relays, so that hub
 * messages come back to the host as COM events. The _api field is set only when Init fully
 * succeeds, and the helpers Run, Call, ShowWindow and RunShortNotice use it as their gate. Host
 * calls are synchronous: asynchronous API work runs to completion, and the service's windows open
 * on the dispatcher through OnUi. Most methods answer with a CybeNoResponse status code and an
 * optional message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Interop;
using CalbeVo;
using CalbeVo.Helpers;
using CalbeVo.Net;
using CalbeVo.Security;
using CommonServiceLocator;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.Services;
using Cyvelix.WebApi.Client.Services.Cyvelix;
using Cyvelix.WebApi.Client.Services.Devis;
using BeldaZo.Manager;
using GalaSoft.MvvmLight.Ioc;
using AssistantBiblioCCAMLib.Datas;
using LordaLin.Services;
using LordaLin.ViewModel;
using LordaLin.ViewModel.Feedji;
using LordaLin.ViewModel.Handicap;
using LordaLin.ViewModel.PEC;
using LordaLin.Windows;
using LordaLin.Windows.Feedji;
using LordaLin.Windows.Handicap;
using LordaLin.Windows.PEC;
using Newtonsoft.Json;
using PeltaTro.Sms;
using CybeNo.Extensions;
using CybeNo.JDialog;
using ShortNoticeList;
using ShortNoticeList.DataExtensions;
using ShortNoticeList.Model;
using ShortNoticeList.Presentation;
using SelectionFilter = ShortNoticeList.ViewModel.SelectionFilter;

namespace CybeNo
{
    /// <summary>
    /// Raised when the printing asked by PrintDevis2020WithAlternatives is over.
    /// </summary>
    public delegate void DelegateOnPrintDevis2020DoneEventHandler(bool result);

    /// <summary>
    /// The carte Vitale screen asks the host to save the merged patient data (native structure).
    /// </summary>
    public delegate void DelegateOnRecordPatientDataEventHandler(IntPtr ptrPatientData);

    /// <summary>
    /// The carte Vitale screen asks the host to read the ADRi data of the beneficiary of this rank.
    /// </summary>
    public delegate void DelegateOnReadADRiDataEventHandler(IntPtr ptrPatientData, int rank);

    /// <summary>
    /// The service the desktop host creates (COM) and joins: it forwards the host's changes to the
    /// other machines through the Cyvelix hubs and raises, as ICyvelixServiceEvents, what the other
    /// machines send. Init must be called first; every call before it answers NOT_INIT.
    /// </summary>
    [ProgId("XClient.CybeNoCoreService")]
    [Guid("5C0B3E52-6B0E-4C8A-9E63-2F3B8D8C1A42")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(ICyvelixServiceEvents))]
    [ComVisible(true)]
    public class CybeNoCoreService : ICyvelixService
    {
        #region Events

        /// <summary>
        /// Raised only when the message targets this machine or no machine in particular.
        /// </summary>
        public event DelegateOnShowAgenda OnShowAgenda;
        public event DelegateOnAppointementCreatedEventHandler OnCreatedAppointement;
        public event DelegateOnAppointementUpdatedEventHandler OnUpdatedAppointement;
        public event DelegateOnStatusOfAppointementUpdatedEventHandler OnStatusOfAppointementChanged;
        public event DelegateOnAppointementDeletedEventHandler OnDeletedAppointement;
        /// <summary>
        /// Raised only when the reported machine id is this machine's; a null id does not match
        /// here.
        /// </summary>
        public event DelegateOnBtrieveInitializeFailedEventHandler OnBtrieveInitializeFailedOnThisMachine;
        public event DelegateOnShowPatientFolder OnShowPatientFolder;
        public event DelegateOnPatientCreatedEventHandler OnCreatedPatient;
        public event DelegateOnPatientUpdatedEventHandler OnUpdatePatientFolder;
        public event DelegateOnPatientDeletedEventHandler OnDeletedPatient;
        public event DelegateOnFeedjiDevisCreatedEventHandler OnCreatedFeedjiDevis;
        public event DelegateOnFeedjiDevisUpdatedEventHandler OnUpdatedFeedjiDevis;
        public event DelegateOnInstallStepChangedEventHandler OnInstallStepChanged;
        /// <summary>
        /// Raised from a background task, not from the host's UI thread.
        /// </summary>
        public event DelegateOnPrintDevis2020DoneEventHandler OnPrintDevis2020Done;
        public event DelegateOnRecordPatientDataEventHandler OnRecordPatientData;
        public event DelegateOnReadADRiDataEventHandler OnReadADRiData;

        #endregion Events

        private ICyvelixLogManager _logger;
        /// <summary>
        /// The gate of the whole service. It is assigned last in Init, after the hub connection
        /// succeeds, and cleared by Shutdown; null means not initialised.
        /// </summary>
        private IApi _api;
        private IRecallService _recallService;
        private IPatientService _patientService;
        private ISmsService _smsService;
        /// <summary>
        /// The three relays are built in Init, handed to their hub clients, and joined once to the
        /// events by JoinRelays.
        /// </summary>
        private CyvelixServerRelay _cyvelixRelay;
        private FeedjiServerRelay _feedjiRelay;
        private InstallServerRelay _installRelay;
        /// <summary>
        /// Kept from Init so that RunShortNotice and ShowLoginScreenIfRequired can build further
        /// clients on the same server address.
        /// </summary>
        private ServiceDescription _server;
        private CyvelixHubClient _cyvelixHubClient;
        /// <summary>
        /// Built on first use by RunShortNotice and reused after that.
        /// </summary>
        private IShortNoticeListApi _shortNotice;

        // ReSharper disable once EmptyConstructor - required for COM instanciation
        public CybeNoCoreService()
        {
        }

        #region Base

        /// <summary>
        /// Once Init has succeeded, later calls return SUCCESSFUL at once. After a failure _api
        /// stays null, so the next call rebuilds everything.
        /// </summary>
        public CybeNoResponse Init()
        {
            if (_api != null)
                return Response(EXCyvelixResponseStatus.SUCCESSFUL);
            try
            {
                // The log context is process-wide and created only the first time. Its file name
                // carries the local start time in yyyy_MM_dd__HH_mm_ss form.
                if (CyvelixLogManager.CurrentContext == null)
                    CyvelixLogManager.CurrentContext = new CyvelixLogManager(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                        "Cyvelix Software", "CybeNo", "log", "CybeNo_" + DateTime.Now.ToString("yyyy_MM_dd__HH_mm_ss") + ".log"), true, true);
                _logger = CyvelixLogManager.CurrentContext;

                // The host calls Init from its UI thread: the windows of the service are created on
                // its dispatcher.
                try
                {
                    // A dispatcher failure is only a warning: the service still works, but OnUi
                    // will have no dispatcher to open windows on.
                    DispatcherService.Init();
                    WindowManager.Init();
                }
                catch (Exception ex)
                {
                    _logger?.Warning("CybeNoCoreService - Init : pas d'interface WPF sur ce thread, les fenêtres ne pourront pas s'ouvrir", ex);
                }

                // The dialogs take the log from the service locator.
                if (!SimpleIoc.Default.IsRegistered<CalbeVo.Diagnostic.ILogManager>())
                    SimpleIoc.Default.Register<CalbeVo.Diagnostic.ILogManager>(() => _logger);
                // The locator provider is set only if none exists, so a provider the host already
                // set is kept.
                if (!ServiceLocator.IsLocationProviderSet)
                    ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

                // The web API and its hubs are named by the servers register (OBLADOR).
                var finder = new ServiceFinder();
                _server = finder.FindFromCyvelixData(ECyvelixServerRegister.WebApi);
                // Without a registered web API nothing else is built, and the status is NOT_INIT.
                if (_server?.Uri == null)
                    return Response(EXCyvelixResponseStatus.NOT_INIT, "Le serveur OBLADOR n'est pas inscrit dans le registre des serveurs");

                var proxy = new OblaDorProxyConfiguration { Uri = _server.Uri };
                var hubProxy = new CyvelixProxyConfiguration { Uri = _server.Uri };
                var rest = new RestClient();
                // The imaging bridges are handed the on-site data server (JULIEONSITE) when it is registered.
                var onSite = finder.FindFromCyvelixData(ECyvelixServerRegister.OnSite);

                _cyvelixRelay = new CyvelixServerRelay(_logger);
                _feedjiRelay = new FeedjiServerRelay(_logger);
                _installRelay = new InstallServerRelay(_logger);
                // The relay events are wired to the host's events before the hub clients are
                // created on the relays and connected.
                JoinRelays();

                _recallService = new RecallService(proxy, rest, _logger);
                _smsService = new SmsService(proxy, rest, _logger);
                _patientService = new PatientService(proxy, rest, _logger);
                // One extra-info service instance is shared by DevisService and by the API itself.
                var devisExtraInfo = new DevisExtrasInfoService(proxy, rest, _logger);
                // This hub client is kept in a field because the short-notice API built later
                // reuses it.
                _cyvelixHubClient = new CyvelixHubClient(_cyvelixRelay, hubProxy, rest, _logger);
                var api = new CyvelixApi(_logger,
                    _cyvelixHubClient,
                    new FeedjiHubClient(_feedjiRelay, hubProxy, rest, _logger),
                    new InstallHubClient(_installRelay, hubProxy, rest, _logger),
                    _recallService,
                    new BridgesService(proxy, rest, _logger, onSite?.Uri == null ? null : new OblaDorProxyConfiguration { Uri = onSite.Uri }),
                    new ThirdPartyService(proxy, rest, _logger),
                    new Agreement2018Service(proxy, rest, _logger),
                    new DevisService(proxy, rest, _logger, devisExtraInfo),
                    devisExtraInfo,
                    new PrintDevis2020Service(_logger, new JDocumentService(_logger)),
                    _patientService,
                    new CabinetService(proxy, rest, _logger),
                    new AssistantCCAMSettingsService(proxy, rest, _logger),
                    new ActeParamService(proxy, rest, _logger),
                    new TablePyxVitalManager(_logger),
                    new NomenclatureCCAM(_logger));

                // The connection is awaited synchronously on the host's thread. A false result is
                // MAIN_FAILURE and leaves _api null.
                if (!SyncAsyncHelper.RunSync(() => api.ConnectAsync()))
                    return Response(EXCyvelixResponseStatus.MAIN_FAILURE, $"La connexion au hub CYVELIX de {_server.Uri} n'a pas pu être établie");
                // Assigned only after the connection succeeds, so no other method ever works with
                // an unconnected API.
                _api = api;
                return Response(EXCyvelixResponseStatus.SUCCESSFUL);
            }
            catch (Exception ex)
            {
                _logger?.Error("CybeNoCoreService - Init", ex);
                // Any exception during setup is logged and its message returned; _api stays null.
                return Response(EXCyvelixResponseStatus.MAIN_FAILURE, ex.Message);
            }
        }

        /// <summary>
        /// What the relays receive from the other machines becomes the host's events; a message
        /// addressed to one machine is raised only on that machine.
        /// </summary>
        private void JoinRelays()
        {
            // Each handler ignores the sender and converts the hub entities to the resources the
            // host's events expect.
            _cyvelixRelay.ShowAgenda += (s, practitionerPosition, preset, showDay, machineId) =>
            {
                if (IsThisMachine(machineId))
                    OnShowAgenda?.Invoke(practitionerPosition, preset.ToResource(), showDay);
            };
            _cyvelixRelay.AppointementCreated += (s, appointement) => OnCreatedAppointement?.Invoke(appointement.ToResource());
            _cyvelixRelay.AppointementUpdated += (s, oldAppointement, modifiedAppointement) => OnUpdatedAppointement?.Invoke(oldAppointement.ToResource(), modifiedAppointement.ToResource());
            // The old status goes to the host as its integer value.
            _cyvelixRelay.StatusOfAppointementUpdated += (s, appointement, oldStatus) => OnStatusOfAppointementChanged?.Invoke(appointement.ToResource(), (int)oldStatus);
            _cyvelixRelay.AppointementDeleted += (s, appointement) => OnDeletedAppointement?.Invoke(appointement.ToResource());
            _cyvelixRelay.BtrieveInitializeFailed += (s, machineId) =>
            {
                if (machineId == FingerPrint.MachineId)
                    OnBtrieveInitializeFailedOnThisMachine?.Invoke();
            };
            _cyvelixRelay.ShowPatientFolder += (s, patientId, machineId) =>
            {
                if (IsThisMachine(machineId))
                    OnShowPatientFolder?.Invoke(patientId);
            };
            _cyvelixRelay.PatientCreated += (s, patientId) => OnCreatedPatient?.Invoke(patientId);
            _cyvelixRelay.PatientUpdated += (s, patientId, newPatientId) => OnUpdatePatientFolder?.Invoke(patientId, newPatientId);
            _cyvelixRelay.PatientDeleted += (s, patientId) => OnDeletedPatient?.Invoke(patientId);

            // The ids are cast to uint for the events' signatures.
            _feedjiRelay.DevisCreated += (s, devis) => OnCreatedFeedjiDevis?.Invoke((uint)devis.PractitionerId, (uint)devis.PatientId, (uint)devis.DevisId);
            // The last argument tells the host whether this machine made the change.
            _feedjiRelay.DevisChanged += (s, devis) => OnUpdatedFeedjiDevis?.Invoke((uint)devis.PractitionerId, (uint)devis.PatientId, (uint)devis.DevisId,
                (int)devis.Status, devis.ErrorMessage, devis.MachineId == FingerPrint.MachineId);

            // With no error message, the text is the status followed by the percentage, for
            // example "<status> 40%" for Progression_percent 40. The two flags test ERROR and
            // COMPLETED inside the status value.
            _installRelay.InstallStepChanged += (s, step) => OnInstallStepChanged?.Invoke(step.Application?.ToString(),
                string.IsNullOrEmpty(step.ErrorMessage) ? $"{step.Status} {step.Progression_percent}%" : step.ErrorMessage,
                step.Status.HasFlag(PeltaTro.Link.EInstallServiceStatus.ERROR),
                step.Status.HasFlag(PeltaTro.Link.EInstallServiceStatus.COMPLETED),
                step.MachineId == FingerPrint.MachineId);
        }

        /// <summary>
        /// A null machine id is a broadcast, so it matches every machine.
        /// </summary>
        private static bool IsThisMachine(Guid? machineId) => machineId == null || machineId == FingerPrint.MachineId;

        /// <summary>
        /// Clearing _api makes every later call answer as before Init. A new Init then rebuilds the
        /// clients and reconnects.
        /// </summary>
        public void Shutdown()
        {
            NotificationManager.StopNotification();
            _api = null;
        }

        /// <summary>
        /// Opens the carte Vitale screen on the card's data (native structure of the host).
        /// </summary>
        public void ShowCarteVitaleWindow(IntPtr ptrCVData, ADRiMode mode) => OnUi(() =>
        {
            // The COM enum is mapped to the view model's enum by numeric value, so both must keep
            // the same values. The window opens only when the view model accepts the data.
            if (CarteVitale.InitData(ptrCVData, (CarteVitaleViewModel.ADRiMode)(int)mode))
                new CarteVitaleWindow().Show();
        });

        /// <summary>
        /// The ADRi data the host read on the screen's request.
        /// </summary>
        public void FillADRiData(IntPtr ptrADRiData) => OnUi(() => CarteVitale.FillADRiDatas(ptrADRiData));

        /// <summary>
        /// The same window is used for the comparison of base data with ADRi data, and it opens
        /// only when both structures are accepted.
        /// </summary>
        public void ShowCompareBaseADRiWindow(IntPtr ptrBaseData, IntPtr ptrADRiData) => OnUi(() =>
        {
            if (CarteVitale.InitCompareBaseADRi(ptrBaseData, ptrADRiData))
                new CarteVitaleWindow().Show();
        });

        /// <summary>
        /// Whether the host saved the data the screen asked it to record.
        /// </summary>
        public void GiveSaveDataFeedback(bool result) => OnUi(() => CarteVitale.GiveSaveDataFeedback(result));

        /// <summary>
        /// Created on first use by the CarteVitale property below.
        /// </summary>
        private CarteVitaleViewModel _carteVitale;

        /// <summary>
        /// The screen's view model (the one its window takes from the locator); its requests to
        /// the host become the host's events.
        /// </summary>
        private CarteVitaleViewModel CarteVitale
        {
            get
            {
                if (_carteVitale == null)
                {
                    // The handlers are attached only once, when the view model is first taken, so
                    // each request of the screen raises the host's event a single time.
                    _carteVitale = new ViewModelLocator().CarteVitaleVM;
                    _carteVitale.OnSaveMergedData += (s, data) => OnRecordPatientData?.Invoke(data);
                    _carteVitale.OnReadADRiData += (s, data, rank) => OnReadADRiData?.Invoke(data, rank);
                }
                return _carteVitale;
            }
        }

        #endregion Base

        #region Devis2020UI

        /// <summary>
        /// Without a patient or a quote, both are passed as null and the window opens empty for the
        /// cabinet.
        /// </summary>
        public IntPtr ShowAlternativeDevisWindow(IntPtr ParentHndl, int cabID) => ShowAlternativeDevisWindow(ParentHndl, cabID, null, null);

        public IntPtr ShowAlternativeDevisWindowWithDataDevis(IntPtr ParentHndl, int cabID, int patientID, int devisID) => ShowAlternativeDevisWindow(ParentHndl, cabID, patientID, devisID);

        private IntPtr ShowAlternativeDevisWindow(IntPtr parent, int cabID, int? patientID, int? devisID)
        {
            IntPtr handle = IntPtr.Zero;
            // OnUi uses Dispatcher.Invoke, so it returns only after the lambda has run; handle is
            // set by the time it is returned.
            OnUi(() =>
            {
                var window = new AlternativesDevisPaniersDeSoins();
                // Setting Owner to the host's window handle makes the WPF window owned by the
                // host's native window.
                var helper = new WindowInteropHelper(window) { Owner = parent };
                if (window.DataContext is AlternativesDevisViewModel viewModel)
                {
                    viewModel.SetContextElements(cabID, patientID);
                    // The load is started without being awaited, so the window shows while its
                    // data arrive.
                    viewModel.LoadDataAsync(new System.Threading.CancellationToken(), devisID);
                }
                window.Show();
                // The handle is read after Show, once the native window exists.
                handle = helper.Handle;
            });
            return handle;
        }

        /// <summary>
        /// Returns at once. The print runs on the thread pool, and its outcome reaches the host
        /// only through OnPrintDevis2020Done.
        /// </summary>
        public void PrintDevis2020WithAlternatives(int cabID, int patientID, int devisID, int[] propositions, bool isCSS, string name)
        {
            Task.Run(async () =>
            {
                bool result = false;
                try
                {
                    var devis = await _api.PrepareDevis2020DataAsync(cabID, patientID, devisID, propositions, isCSS);
                    // A null preparation gives false, and no quote is printed.
                    result = devis != null;
                    // The i-th prepared quote is printed with the i-th proposition number, and the
                    // loop stops at the first print that fails.
                    for (int i = 0; result && i < devis.Count; i++)
                    {
                        // Lines are printed by treatment group, then in their order of entry,
                        // with no gap in the group numbers.
                        devis[i].LignesDevis.Sort(new LigneDevis2020Comparer());
                        devis[i].LignesDevis.AvoidTreatmentGaps();
                        result = _api.PrintDevisReglementaire2020(devis[i], propositions[i], patientID, devisID, name);
                    }
                }
                catch (Exception ex)
                {
                    _logger?.Error("CybeNoCoreService - PrintDevis2020WithAlternatives", ex);
                    result = false;
                }
                // The event is raised even after an exception, always with the final result.
                OnPrintDevis2020Done?.Invoke(result);
            });
        }

        #endregion Devis2020UI

        #region AreaProcess

        /// <summary>
        /// YES with the area's id in the Message when a live process stands at the appointment.
        /// </summary>
        public CybeNoResponse AppointmentHasOpenProcess(DateTime appointementDate, int duration_minutes, int practitionerPosition, int fauteuilIndex, int patientIndex, string patientName, string patientPhoneNumber) => RunShortNotice(api =>
        {
            // NO is the answer unless the callback replaces it. Whatever response holds when the
            // API call returns is what the host receives.
            var response = Response(EXCyvelixResponseStatus.NO);
            api.GetAreaProcessByAppointment(appointementDate, duration_minutes, practitionerPosition, fauteuilIndex, patientIndex, patientName, patientPhoneNumber,
                (success, areaId, errorMessage) => response = success ? Response(EXCyvelixResponseStatus.YES, areaId.ToString()) : Response(EXCyvelixResponseStatus.NO, errorMessage));
            return response;
        });

        public CybeNoResponse PeruseAreaProcess(int areaProcessId) => RunShortNotice(api =>
        {
            // Showing the process happens on the UI thread; the answer is SUCCESSFUL once it was
            // shown.
            OnUi(() => api.ShowAreaProcess(areaProcessId));
            return Response(EXCyvelixResponseStatus.SUCCESSFUL);
        });

        /// <summary>
        /// The cancelled appointment becomes a process of the short-notice list: the patients of
        /// the list are offered the free time.
        /// </summary>
        public CybeNoResponse SwitchAppointmentIntoProcessArea(DateTime appointementDate, int duration_min, int practitionerPosition, int fauteuilIndex, int patientIndex, string patientName, string patientFirstName, string patientPhoneNumber, string originId) => RunShortNotice(api =>
        {
            // This failure stands unless the callback reports otherwise, so an unanswered call is
            // reported as not transmitted.
            var response = Response(EXCyvelixResponseStatus.MAIN_FAILURE, "L'annulation du rendez-vous n'a pas été transmise");
            api.CancelAppointmentAndCreateProcessArea(appointementDate, duration_min, practitionerPosition, fauteuilIndex, patientIndex, patientName, patientFirstName, patientPhoneNumber, originId,
                (success, area, errorMessage) => response = Response(success ? EXCyvelixResponseStatus.SUCCESSFUL : EXCyvelixResponseStatus.MAIN_FAILURE, errorMessage));
            return response;
        });

        #endregion AreaProcess

        #region Bridges

        public XBridgeInfo[] GetBridgesInfo()
        {
            // Call gives null before Init or on failure, and that null becomes an empty array
            // below.
            var bridges = Call(() => _api.GetInstalledBridgesInfo());
            return bridges?.Select(XBridgeInfo.FromBridgeInfo).ToArray() ?? new XBridgeInfo[0];
        }

        /// <summary>
        /// Each count or index call asks the API for the list again.
        /// </summary>
        public int GetBridgeCount() => GetBridgesInfo().Length;

        public XBridgeInfo GetBridgeInfo(int nIndex)
        {
            var bridges = GetBridgesInfo();
            // An index out of range gives the result of FromBridgeInfo(null) instead of throwing.
            return nIndex >= 0 && nIndex < bridges.Length ? bridges[nIndex] : XBridgeInfo.FromBridgeInfo(null);
        }

        public CybeNoResponse SendPatient2Bridge(uint patientId, string bridgeKey = "")
        {
            // An empty bridge key is sent as null. A false answer becomes MAIN_FAILURE naming the
            // patient and key.
            return Run(async () => await _api.SendPatient2BridgeAsync(patientId, string.IsNullOrEmpty(bridgeKey) ? null : bridgeKey)
                ? Response(EXCyvelixResponseStatus.SUCCESSFUL)
                : Response(EXCyvelixResponseStatus.MAIN_FAILURE, $"Le patient {patientId} n'a pas été envoyé au bridge {bridgeKey}"));
        }

        public XBridgeInfo[] GetBridgesCompatibleWithShortcutInfo(string strPath)
        {
            // The bridges able to open the shortcut at this path, converted like the installed
            // ones.
            var bridges = Call(() => _api.IsShortcutImage(strPath));
            return bridges?.Select(XBridgeInfo.FromBridgeInfo).ToArray() ?? new XBridgeInfo[0];
        }

        public int GetBridgesCompatibleWithShortcutCount(string strPath) => GetBridgesCompatibleWithShortcutInfo(strPath).Length;

        public XBridgeInfo GetBridgeCompatibleWithShortcutInfo(string strPath, int nIndex)
        {
            var bridges = GetBridgesCompatibleWithShortcutInfo(strPath);
            // Same bounds rule as GetBridgeInfo.
            return nIndex >= 0 && nIndex < bridges.Length ? bridges[nIndex] : XBridgeInfo.FromBridgeInfo(null);
        }

        public bool LaunchShortcut(string bridgeKey, string path) => Call(() => _api.LaunchShortcut(bridgeKey, path));

        #endregion Bridges

        #region Appointements

        /// <summary>
        /// Each appointment change is converted to its entity and sent through the API; SUCCESSFUL
        /// means the call finished without an exception.
        /// </summary>
        public CybeNoResponse AppointementCreated(IRdv appointement) => Run(async () =>
        {
            await _api.AppointementCreatedAsync(appointement.ToEntity());
            return Response(EXCyvelixResponseStatus.SUCCESSFUL);
        });

        public CybeNoResponse AppointementUpdated(IRdv oldAppointement, IRdv modifiedAppointement) => Run(async () =>
        {
            await _api.AppointementUpdatedAsync(oldAppointement.ToEntity(), modifiedAppointement.ToEntity());
            return Response(EXCyvelixResponseStatus.SUCCESSFUL);
        });

        public CybeNoResponse StatusOfAppointementUpdated(IRdv appointement, int oldStatus) => Run(async () =>
        {
            // The integer from the host is cast back to the appointment flags enum.
            await _api.StatusOfAppointementUpdatedAsync(appointement.ToEntity(), (PeltaTro.EntitiesV3.EnumRdvFlags)oldStatus);
            return Response(EXCyvelixResponseStatus.SUCCESSFUL);
        });

        public CybeNoResponse AppointementDeleted(IRdv appointement) => Run(async () =>
        {
            await _api.AppointementDeletedAsync(appointement.ToEntity());
            return Response(EXCyvelixResponseStatus.SUCCESSFUL);
        });

        public CybeNoResponse StartWaitingRoomIfConfigured() => Run(async () =>
        {
            await _api.StartWaitingRoomIfConfiguredAsync();
            return Response(EXCyvelixResponseStatus.SUCCESSFUL);
        });

        /// <summary>
        /// The address of a server of the servers register, by its register name (OBLADOR,
        /// JULIERDV...); null when it is not inscribed.
        /// </summary>
        public string GetServerAddress(string name)
        {
            try
            {
                // A name that is not registered gives null through the null-conditional chain; an
                // exception is logged and also gives null.
                return new ServiceFinder().FindFromCyvelixData(name)?.Uri?.ToString();
            }
            catch (Exception ex)
            {
                _logger?.Error($"CybeNoCoreService - GetServerAddress {name}", ex);
                return null;
            }
        }

        #endregion Appointements

        #region DevisExtraInfo

        /// <summary>
        /// Opens the naming screen of the quote and its propositions; what is saved there is kept
        /// as the quote's extra information, with the practitioner's choice to open it after
        /// creation.
        /// </summary>
        public bool ShowDevisExtraInfoEditor(int pratIndex, int cyvelixPatientId, int devisIndex)
        {
            // False before Init, when the context cannot be built, or when the dialog is not
            // saved.
            if (_api == null)
                return false;
            DevisExtraInfoVM context = null;
            OnUi(() => new ViewModelLocator());
            // Call gives null before Init or on error, which ends the editor without showing it.
            context = Call(() => DevisExtraInfoDataContextFactory.CreateDevisInfoContext(pratIndex, cyvelixPatientId, devisIndex));
            if (context == null)
                return false;
            bool saved = false;
            // ShowDialog returns a nullable bool, and only true counts as saved.
            OnUi(() => saved = new DevisExtraInfoView { DataContext = context }.ShowDialog() == true);
            if (!saved)
                return false;

            // The stored information is updated when it exists; otherwise a new one is made for
            // this practitioner, patient and quote.
            var info = Call(() => _api.GetDevisExtraInfo(pratIndex, cyvelixPatientId, devisIndex))?.FirstOrDefault()
                       ?? new PeltaTro.Devis.DevisInfo { PractitionerIndex = pratIndex, PatientId = cyvelixPatientId, DevisIndex = devisIndex };
            info.Title = context.Title;
            info.PropositionsInfos = info.PropositionsInfos ?? new List<PeltaTro.Devis.DevisPropositionInfo>();
            foreach (var proposition in context.PropositionsInf ?? Enumerable.Empty<DevisPropExtraInfVM>())
            {
                // Propositions are matched by index. A missing one is added with the quote's
                // DevisID, and only titles are overwritten.
                var propositionInfo = info.PropositionsInfos.FirstOrDefault(p => p.indexProposition == proposition.Index);
                if (propositionInfo == null)
                    info.PropositionsInfos.Add(propositionInfo = new PeltaTro.Devis.DevisPropositionInfo { indexProposition = proposition.Index, DevisID = info.DevisID });
                propositionInfo.Title = proposition.Title;
            }
            // The open-after-creation setting is saved first, and its result is not part of the
            // answer. The method returns whether the extra information itself was saved.
            Call(() => _api.SetOpenDevisNameDialogAfterCreationSetting(pratIndex, context.OpenSettingsAfterCreation));
            return Call(() => _api.SaveDevisExtraInfo(info));
        }

        public XDevisExtraInfo GetDevisExtraInfo(int pratIndex, int cyvelixPatientId, int devisIndex)
        {
            var infos = Call(() => _api.GetDevisExtraInfo(pratIndex, cyvelixPatientId, devisIndex));
            var info = infos?.FirstOrDefault();
            // The explicit conversion operator turns the stored info into the COM type; an empty
            // instance stands for none.
            return info == null ? new XDevisExtraInfo() : (XDevisExtraInfo)info;
        }

        public bool SaveDevisExtraInfo(XDevisExtraInfo inf) => Call(() => _api.SaveDevisExtraInfo((PeltaTro.Devis.DevisInfo)inf));

        public XDevisPropositionExtraInfo GetDevisPropositionExtraInfo(int pratIndex, int cyvelixPatientId, int devisIndex, int proposition)
        {
            var info = Call(() => _api.GetDevisExtraInfo(pratIndex, cyvelixPatientId, devisIndex))?.FirstOrDefault();
            var propositionInfo = info?.PropositionsInfos?.FirstOrDefault(p => p.indexProposition == proposition);
            // An unknown quote and an unknown proposition both give an empty instance.
            return propositionInfo == null ? new XDevisPropositionExtraInfo() : (XDevisPropositionExtraInfo)propositionInfo;
        }

        /// <summary>
        /// Without a setting for the practitioner, the naming screen is shown (DevisPratSettings).
        /// </summary>
        public bool IsRenameDialogForPractitionnerToBeShowed(int pratIndex)
            => Call(() => _api.GetOpenDevisNameDialogAfterCreationSetting(pratIndex)) ?? new DevisPratSettings().OpenDevisNameDialogAfterCreation;

        /// <summary>
        /// Like the other Call wrappers, these give null or false before Init or on failure.
        /// </summary>
        public string GetPractitionerCustomTextForDevis(int praticienIndex) => Call(() => _api.GetPractitionerCustomTextForDevis(praticienIndex));

        public bool SetPractitionerCustomTextForDevis(int praticienIndex, string customText) => Call(() => _api.SetPractitionerCustomTextForDevis(praticienIndex, customText));

        public string GetPractitionerPathForSignature(int praticienIndex) => Call(() => _api.GetPractitionerPathForSignature(praticienIndex));

        public bool SetPractitionerPathForSignature(int praticienIndex, string strPath) => Call(() => _api.SetPractitionerPathForSignature(praticienIndex, strPath));

        #endregion DevisExtraInfo

        #region DialogAndScreen

        // Typed object so that the service still loads where WPF does not (Mono).
        private object _startupScreen;

        /// <summary>
        /// Opens the start-up screen over the host's window (once) and returns its window handle.
        /// The host may call it before Init: the dispatcher is then taken from its UI thread here.
        /// </summary>
        public IntPtr ShowCyvelixStartupScreen(IntPtr ParentHandle)
        {
            // The host may call this before Init, so the dispatcher is taken here on the calling
            // thread when it is still missing.
            if (DispatcherService.Dispatcher == null)
                DispatcherService.Init();
            IntPtr handle = IntPtr.Zero;
            OnUi(() =>
            {
                // Only the first call creates and shows the screen; later calls just return the
                // existing screen's handle.
                if (!(_startupScreen is CyvelixStartupScreen screen))
                {
                    _startupScreen = screen = new CyvelixStartupScreen();
                    // The helper is needed only to set the native owner on the window, so it is
                    // not kept.
                    new WindowInteropHelper(screen) { Owner = ParentHandle };
                    screen.Show();
                }
                handle = new WindowInteropHelper(screen).Handle;
            });
            return handle;
        }

        public void ChangeCyvelixStartupScreen(string currentActionDescription)
        {
            // The field is read once into a local, so the lambda works on the screen seen here
            // even if the field is cleared meanwhile.
            var screen = _startupScreen;
            if (screen != null)
                OnUi(() => ((CyvelixStartupScreen)screen).CurrentAction = currentActionDescription);
        }

        /// <summary>
        /// Closes the start-up screen; false when none was open.
        /// </summary>
        public bool CloseCyvelixStartupScreen()
        {
            var screen = _startupScreen;
            if (screen == null)
                return false;
            // The field is cleared before closing, so a second call returns false.
            _startupScreen = null;
            OnUi(() => ((CyvelixStartupScreen)screen).Close());
            return true;
        }

        /// <summary>
        /// The cabinet's online account (001): its sign-in keeps the access token in the cabinet
        /// details of the data folder. Without one, its sign-in window opens for the cabinet's
        /// licence. True when the cabinet is signed in.
        /// </summary>
        public bool ShowLoginScreenIfRequired()
        {
            try
            {
                var details = new AgendaLib.Helpers.CabDetailManager(null).Load();
                // Non-empty Datas means the cabinet is already signed in, and no window opens.
                if (!string.IsNullOrEmpty(details?.Datas))
                    return true;
                string licence = details?.CodeClient;
                // The licence is asked of the server only when the details lack it and Init found
                // a server. Call gives null before Init.
                if (string.IsNullOrEmpty(licence) && _server?.Uri != null)
                    licence = Call(() => new CabinetService(new OblaDorProxyConfiguration { Uri = _server.Uri }, new RestClient(), _logger).GetLicenceAsync());
                bool signedIn = false;
                // The sign-in window is modal on the UI thread, and only a true dialog result
                // counts as signed in.
                OnUi(() => signedIn = new AgendaLib.ConnexionWindow(licence, false).ShowDialog() == true);
                return signedIn;
            }
            catch (Exception ex)
            {
                // Any error, including a failed load of the cabinet details, counts as not signed
                // in.
                _logger?.Error("CybeNoCoreService - ShowLoginScreenIfRequired", ex);
                return false;
            }
        }

        public JDialogResult ShowJDialog(IntPtr ParentHandle, string Title, string Message, JDialogButtons Buttons, JDialogType MessageType, JDialogResult DefaultSelection)
            => JDialogManager.ShowJDialog(ParentHandle, Title, Message, Buttons, MessageType, DefaultSelection);

        /// <summary>
        /// The outcome of the e-mail asked from the dialog is shown to the user as a notification.
        /// </summary>
        public JDialogResult ShowCloseCyvelixDialog(IntPtr ParentHandle)
            => JDialogManager.ShowCloseCyvelixDialog(ParentHandle, (s, e) =>
            {
                // The success text is fixed, while on failure the error message itself is shown.
                // Both are shown at the top centre with a duration argument of 5000.
                if (e.Success)
                    ShowNotification("Votre demande a été envoyée", "Cyvelix Back-Up", TypeNotification.Success, PositionNotification.TopCenter, 5000);
                else
                    ShowNotification(e.ErrorMessage, "Cyvelix Back-Up", TypeNotification.Error, PositionNotification.TopCenter, 5000);
            });

        /// <summary>
        /// Tells the user that Cyvelix must close, through the same dialogs as ShowCloseCyvelixDialog.
        /// </summary>
        public void ShowForceCloseCyvelix()
            => JDialogManager.ShowJDialog(IntPtr.Zero, "Fermeture de Cyvelix", "Cyvelix doit être fermé. Merci de le relancer.", JDialogButtons.OK, JDialogType.T_WARNING);

        public void ShowFormulaireHandicap(int cabinetId, int patientId) => OnUi(() =>
        {
            var window = new HandicapWindow();
            // The patient is set on the view model before the modal dialog opens; the cabinet id
            // is not passed to the window.
            if (window.DataContext is HandicapViewModel viewModel)
                viewModel.PatientId = patientId;
            window.ShowDialog();
        });

        public void ShowMulticritAgendaRdvWindow(int cabinetId) => OnUi(() =>
        {
            var window = new MulticritAgendaRdvWindow();
            (window.DataContext as MulticritAgendaRdvViewModel)?.SetCabinetId(cabinetId);
            window.Show();
        });

        public void ShowNotification(string text, string title, TypeNotification typeNotif, PositionNotification position, int duration)
            => NotificationManager.ShowNotification(text, title, typeNotif, position, duration, _logger);

        public void StopNotification() => NotificationManager.StopNotification();

        #endregion DialogAndScreen

        #region Patient

        public CybeNoResponse PatientCreated(uint patientId) => Run(async () =>
        {
            await _api.PatientCreatedAsync(patientId);
            return Response(EXCyvelixResponseStatus.SUCCESSFUL);
        });

        public CybeNoResponse PatientUpdated(uint patientId, uint modifiedPatientId) => Run(async () =>
        {
            await _api.PatientUpdatedAsync(patientId, modifiedPatientId);
            return Response(EXCyvelixResponseStatus.SUCCESSFUL);
        });

        public CybeNoResponse PatientDeleted(uint patientId) => Run(async () =>
        {
            await _api.PatientDeletedAsync(patientId);
            return Response(EXCyvelixResponseStatus.SUCCESSFUL);
        });

        /// <summary>
        /// Asks the other machines to open the patient's folder.
        /// </summary>
        public CybeNoResponse ShowPatientFolder(uint patientId) => Run(async () =>
        {
            await _api.ShowPatientFolderAsync(patientId, null);
            return Response(EXCyvelixResponseStatus.SUCCESSFUL);
        });

        #endregion Patient

        #region PEC

        /// <summary>
        /// Opens the entry of the care agreement over the acts of the FSE; once validated, the
        /// agreement number, its total and the amount of each act (in hundredths) go back to the
        /// host.
        /// </summary>
        public bool ShowSaisiePriseEnCharge(IActePEC[] actesFse, ref string numeroPEC, ref int montantTotalFsePEC)
        {
            // A null array from the host is treated as no acts.
            actesFse = actesFse ?? new IActePEC[0];
            bool validated = false;
            // Ref parameters cannot be captured by a lambda, so local copies are used and written
            // back after OnUi returns.
            string numero = numeroPEC;
            int montant = montantTotalFsePEC;
            OnUi(() =>
            {
                var window = new SaisieFsePECWindow();
                if (!(window.DataContext is SaisieFsePECViewModel viewModel))
                    return;
                // The view model is emptied first so that nothing from an earlier entry remains.
                viewModel.ListeActesPEC.Clear();
                viewModel.ResetSaisiePEC();
                foreach (var acte in actesFse)
                    viewModel.AddActePec(acte.NumeroLigneFSE, acte.DateSoinActe, acte.CodeActe, acte.MontantActe, acte.MontantPEC);
                validated = window.ShowDialog() == true;
                if (validated)
                {
                    numero = viewModel.NumeroFsePEC;
                    // The amount goes from units to hundredths, rounded. For example, 123.456
                    // gives 12346. When no total was entered, the computed total of the acts is
                    // used.
                    montant = (int)Math.Round((viewModel.MontantTotalPEC ?? viewModel.TotalActesPECComputed) * 100);
                    // Acts are paired with the screen's lines by position, and a line without an
                    // amount writes 0.
                    for (int i = 0; i < actesFse.Length && i < viewModel.ListeActesPEC.Count; i++)
                        actesFse[i].MontantPEC = (int)Math.Round(viewModel.ListeActesPEC[i].MontantPEC.GetValueOrDefault() * 100);
                }
            });
            // When the dialog was not validated, the copies still hold the host's values, so they
            // go back unchanged.
            numeroPEC = numero;
            montantTotalFsePEC = montant;
            return validated;
        }

        #endregion PEC

        #region Reminder

        /// <summary>
        /// The patient's next recall of the practitioner, from today on, as a RecallEntryViewModel
        /// in JSON in the Message; NO when there is none.
        /// </summary>
        public CybeNoResponse GetNextRecallEntry(int practitionerPosition, int patientId) => Run(async () =>
        {
            // The entries are looked up by the patient id used as external id; a null answer is a
            // read failure.
            var entries = await _recallService.GetRecallEntriesByExternalIdAsync(patientId);
            if (entries == null)
                return Response(EXCyvelixResponseStatus.MAIN_FAILURE, $"Les rappels du patient {patientId} n'ont pas pu être lus");
            // Only this practitioner's entries dated today or later are kept, and the earliest
            // wins. For example, entries at today-1, today+10 and today+3 give today+3.
            var next = entries.Where(e => e.PractitionerPosition == practitionerPosition && e.RecallDate_locale >= DateTime.Today)
                              .OrderBy(e => e.RecallDate_locale)
                              .FirstOrDefault();
            return next == null
                ? Response(EXCyvelixResponseStatus.NO)
                : Response(EXCyvelixResponseStatus.YES, JsonConvert.SerializeObject(next.ToViewModel()));
        });

        /// <summary>
        /// Puts the patient in recall as the end of treatment screen does, with the settings of the
        /// practitioner (or the defaults): today plus the default months, the default duration and
        /// type. SUCCESSFUL with the entry made (RecallEntryViewModel in JSON).
        /// </summary>
        public CybeNoResponse ScheduleNextRecallDate(int practitionerPosition, int patientId) => Run(async () =>
        {
            // The patient is read first, because the entry carries the patient's person
            // information.
            var patient = await _patientService.GetAsync(patientId);
            if (patient == null)
                return Response(EXCyvelixResponseStatus.MAIN_FAILURE, $"Le patient {patientId} n'a pas pu être lu");
            var settings = await _recallService.GetSettingsByPractitionerOrDefaultAsync(practitionerPosition);
            var entry = new PeltaTro.OblaDor.RecallEntry
            {
                PractitionerPosition = practitionerPosition,
                RecallDate_locale = DateTime.Today.AddMonths((int)settings.RecallDefaultDueTime_month),
                Duration_minute = (int)settings.RecallDefaultDuration_minutes,
                Color = settings.RecallDefaultType == null ? 0 : PeltaTro.EntitiesV3.AgendaCouleurV3.FromColor(settings.RecallDefaultType.Value).ColorId
            }.InjectPersonInformation((Cyvelix.WebApi.Client.Resources.PatientResource)patient);
            var process = await _recallService.CreateProcessFromEntryAsync(entry);
            // A null process or a non-positive process id counts as a failed creation.
            if (process == null || process.RecallProcessId <= 0)
                return Response(EXCyvelixResponseStatus.MAIN_FAILURE, $"Le rappel du patient {patientId} n'a pas pu être créé");
            // The entry returned by the server is preferred to the one built locally.
            return Response(EXCyvelixResponseStatus.SUCCESSFUL, JsonConvert.SerializeObject((process.RecallEntry ?? entry).ToViewModel()));
        });

        /// <summary>
        /// The appointment given to the patient is assigned to the process of its next recall of
        /// the practitioner; NO when there is none.
        /// </summary>
        public CybeNoResponse AssignAppointement(int practitionerPosition, int patientId, DateTime appointementDate, int duration_minutes, int fauteuilIndex) => RunShortNotice(api =>
        {
            // The short-notice API reads the entries here, and the next entry is chosen by the
            // same rule as in GetNextRecallEntry.
            var entries = SyncAsyncHelper.RunSync(() => api.GetRecallEntriesAsync(patientId));
            if (entries == null)
                return Response(EXCyvelixResponseStatus.MAIN_FAILURE, $"Les rappels du patient {patientId} n'ont pas pu être lus");
            var next = entries.Where(e => e.PractitionerPosition == practitionerPosition && e.RecallDate_locale >= DateTime.Today)
                              .OrderBy(e => e.RecallDate_locale)
                              .FirstOrDefault();
            if (next == null)
                return Response(EXCyvelixResponseStatus.NO);
            // SUCCESSFUL or MAIN_FAILURE follows the boolean returned by the assignment.
            return SyncAsyncHelper.RunSync(() => api.SetAppointmentToRecallEntryAsync(next, appointementDate, duration_minutes, fauteuilIndex))
                ? Response(EXCyvelixResponseStatus.SUCCESSFUL)
                : Response(EXCyvelixResponseStatus.MAIN_FAILURE, "Le rendez-vous n'a pas pu être attribué au rappel");
        });

        /// <summary>
        /// Opens the end of treatment screen; YES with the recall created there (RecallEntryViewModel
        /// in JSON), NO when none was.
        /// </summary>
        public CybeNoResponse CloseTreatmentPlanForPatient(int practitionerPosition, int patientId) => RunShortNotice(api =>
        {
            PeltaTro.OblaDor.RecallProcess process = null;
            // The end of treatment screen runs on the UI thread. No process gives NO, a process
            // without an entry gives YES with no message, and an entry gives YES with its JSON.
            OnUi(() => process = api.CloseTreatementPlan(practitionerPosition, patientId));
            return process?.RecallEntry == null
                ? Response(process == null ? EXCyvelixResponseStatus.NO : EXCyvelixResponseStatus.YES)
                : Response(EXCyvelixResponseStatus.YES, JsonConvert.SerializeObject(process.RecallEntry.ToViewModel()));
        });

        #endregion Reminder

        #region ShortNotice

        public CybeNoResponse AssignAppointementToPatientAndSwitchStatus(int patientId, string name, string firstname, bool inPractice) => RunShortNotice(api =>
        {
            bool done = false;
            // Only the patient id and the in-practice flag reach the API; a false result is
            // reported as CANCEL.
            OnUi(() => done = api.AssignAppointementToPatientAndSwitchStatus(patientId, inPractice));
            return Response(done ? EXCyvelixResponseStatus.SUCCESSFUL : EXCyvelixResponseStatus.CANCEL);
        });

        /// <summary>
        /// Opens the entry editor of the short-notice list for the patient, read from the server.
        /// </summary>
        public CybeNoResponse AddPatientUseServer(int practitionerPosition, int patientIndex) => AddEntry(practitionerPosition, patientIndex, null, null, null, null);

        /// <summary>
        /// Opens the entry editor of the short-notice list for the patient the host has loaded.
        /// </summary>
        public CybeNoResponse AddPatientUseLoadedInfo(int practitionerPosition, int patientIndex, string patientCivility, string patientName, string patientFirstname, string patientPhoneNumber)
            => AddEntry(practitionerPosition, patientIndex, patientCivility, patientName, patientFirstname, patientPhoneNumber);

        private CybeNoResponse AddEntry(int practitionerPosition, int patientIndex, string patientCivility, string patientName, string patientFirstname, string patientPhoneNumber) => RunShortNotice(api =>
        {
            var response = Response(EXCyvelixResponseStatus.CANCEL);
            // The callback's nullable result gives three outcomes: null is a cancel, true
            // SUCCESSFUL and false MAIN_FAILURE. CANCEL stands when the callback never runs.
            OnUi(() => api.AddEntry(practitionerPosition, patientIndex, (done, entry) =>
                response = done == null ? Response(EXCyvelixResponseStatus.CANCEL)
                         : Response(done.Value ? EXCyvelixResponseStatus.SUCCESSFUL : EXCyvelixResponseStatus.MAIN_FAILURE),
                patientCivility, patientName, patientFirstname, patientPhoneNumber));
            return response;
        });

        public CybeNoResponse RemovePatient(int practitionerIndex, int patientIndex) => RunShortNotice(api =>
        {
            // MAIN_FAILURE stands unless the callback answers.
            var response = Response(EXCyvelixResponseStatus.MAIN_FAILURE);
            api.RemoveEntry(practitionerIndex, patientIndex, (success, errorMessage) =>
                response = Response(success ? EXCyvelixResponseStatus.SUCCESSFUL : EXCyvelixResponseStatus.MAIN_FAILURE, errorMessage));
            return response;
        });

        public CybeNoResponse IsPatientInList(int practitionerIndex, int patientIndex) => RunShortNotice(api =>
        {
            var entries = SyncAsyncHelper.RunSync(() => api.GetEntriesAsync(practitionerIndex));
            if (entries == null)
                return Response(EXCyvelixResponseStatus.MAIN_FAILURE, "La liste de rappel n'a pas pu être lue");
            // The patient is found by ExternalId among the practitioner's entries.
            return Response(entries.Any(e => e.ExternalId == patientIndex) ? EXCyvelixResponseStatus.YES : EXCyvelixResponseStatus.NO);
        });

        public CybeNoResponse PeruseShortNoticeList(int practitionerIndex, bool bModal = false) => RunShortNotice(api =>
        {
            OnUi(() => api.ShortNoticeList(practitionerIndex, bModal));
            return Response(EXCyvelixResponseStatus.SUCCESSFUL);
        });

        /// <summary>
        /// Opens the short-notice list to choose an entry of the given durations: shown modal, YES
        /// with the entry chosen (JSON) or CANCEL; not modal, SUCCESSFUL once shown.
        /// </summary>
        public CybeNoResponse ChooseEntryInShortNoticeList(int practitionerIndex, int minDuration_min, int maxDuration_min, bool bModal = false) => RunShortNotice(api =>
        {
            // The default depends on the mode: a modal choice left unanswered is a cancel, while a
            // non-modal display counts as done.
            var response = Response(bModal ? EXCyvelixResponseStatus.CANCEL : EXCyvelixResponseStatus.SUCCESSFUL);
            var filter = new SelectionFilter { MinDuration_minute = minDuration_min, MaxDuration_minute = maxDuration_min };
            OnUi(() => api.ShortNoticeListSelection(practitionerIndex, filter, entry =>
            {
                // In non-modal mode the callback is ignored, so the answer stays SUCCESSFUL.
                if (bModal)
                    response = entry == null ? Response(EXCyvelixResponseStatus.CANCEL) : Response(EXCyvelixResponseStatus.YES, JsonConvert.SerializeObject(entry));
            }, bModal));
            return response;
        });

        public CybeNoResponse SetAppointmentToEntryThenRemove(int entryId, DateTime appointmentDate, int appointmentDuration_min, int appointmentFauteuilIndex) => RunShortNotice(api =>
        {
            var response = Response(EXCyvelixResponseStatus.MAIN_FAILURE);
            // Same pattern as RemovePatient: MAIN_FAILURE unless the callback reports success.
            api.SetAppointmentToEntry(entryId, appointmentDate, appointmentDuration_min, appointmentFauteuilIndex, (success, errorMessage) =>
                response = Response(success ? EXCyvelixResponseStatus.SUCCESSFUL : EXCyvelixResponseStatus.MAIN_FAILURE, errorMessage));
            return response;
        });

        #endregion ShortNotice

        #region Sms

        public ISmsConfigurationResponse GetRemindConfiguration(int practitionerPosition)
        {
            // These SMS methods return their own response types, so they check initialisation
            // themselves instead of using Run.
            if (_api == null)
                return new SmsConfigurationResponse { Code = EXCyvelixResponseStatus.NOT_INIT, Message = "CybeNo n'est pas initialisé" };
            try
            {
                var configuration = SyncAsyncHelper.RunSync(() => _smsService.GetRemindConfigurationAsync(practitionerPosition));
                if (configuration == null)
                    return new SmsConfigurationResponse { Code = EXCyvelixResponseStatus.MAIN_FAILURE, Message = $"La configuration SMS du praticien {practitionerPosition} n'a pas pu être lue" };
                // A null list of services counts as empty. The first service of each kind is used,
                // and a missing kind reports inactive with a delay of 0.
                var services = configuration.Services ?? new IRemindServiceConfiguration[0];
                var first = services.OfType<FirstReminderServiceConfiguration>().FirstOrDefault();
                var second = services.OfType<LastReminderServiceConfiguration>().FirstOrDefault();
                var confirmation = services.OfType<ConfirmationServiceConfiguration>().FirstOrDefault();
                return new SmsConfigurationResponse
                {
                    Code = EXCyvelixResponseStatus.SUCCESSFUL,
                    Activ = configuration.Activ,
                    SmsConfig = configuration.SmsConfig,
                    SmsModeRdv = configuration.SmsModeRdv,
                    SendToNextAppointments = configuration.SendToNextAppointments,
                    ApplyRule = configuration.ApplyRule,
                    ActivFirstReminder = first?.Activ ?? false,
                    FirstReminderDelay_hour = first?.Delay_hour ?? 0,
                    ActivSecondReminder = second?.Activ ?? false,
                    SecondReminderDelay_hour = second?.Delay_hour ?? 0,
                    ActivConfirmation = confirmation?.Activ ?? false,
                    ConfirmationDelay_minute = confirmation?.ConfirmationDelay_minute ?? 0,
                    MinimizeSendingByDurationThreshold_minute = configuration.MinimizeSendingByDurationThreshold_minute
                };
            }
            catch (Exception ex)
            {
                _logger?.Error("CybeNoCoreService - GetRemindConfiguration", ex);
                return new SmsConfigurationResponse { Code = EXCyvelixResponseStatus.MAIN_FAILURE, Message = ex.Message };
            }
        }

        public ISmsAccountResponse GetSmsAccount(int practitionerPosition)
        {
            if (_api == null)
                return new SmsAccountResponse { Code = EXCyvelixResponseStatus.NOT_INIT, Message = "CybeNo n'est pas initialisé" };
            try
            {
                // A null account is reported as a read failure, with the practitioner's position
                // in the message.
                var account = SyncAsyncHelper.RunSync(() => _smsService.GetAccountAsync(practitionerPosition));
                if (account == null)
                    return new SmsAccountResponse { Code = EXCyvelixResponseStatus.MAIN_FAILURE, Message = $"Le compte SMS du praticien {practitionerPosition} n'a pas pu être lu" };
                return new SmsAccountResponse { Code = EXCyvelixResponseStatus.SUCCESSFUL, AccountId = account.AccountId, Login = account.Login, Credit = account.Credit };
            }
            catch (Exception ex)
            {
                _logger?.Error("CybeNoCoreService - GetSmsAccount", ex);
                return new SmsAccountResponse { Code = EXCyvelixResponseStatus.MAIN_FAILURE, Message = ex.Message };
            }
        }

        #endregion Sms

        #region Feedji Exchange

        public CybeNoResponse IsFeedjiActiv(int practitionerPosition) => Run(async () =>
        {
            // A null activation is a read failure, distinct from NO.
            var activ = await _api.GetIsThirdPartyActivAsync(PeltaTro.ThirdParty.EThirdPartyApplication.FEEDJI, practitionerPosition);
            if (activ == null)
                return Response(EXCyvelixResponseStatus.MAIN_FAILURE, "L'activation de Feedji n'a pas pu être lue");
            return Response(activ.Value ? EXCyvelixResponseStatus.YES : EXCyvelixResponseStatus.NO);
        });

        public CybeNoResponse ShowFeedjiConnectionWindow(int practitionerPosition) => ShowWindow(() =>
        {
            // A ViewModelLocator is built before ServiceLocator is asked for the login service
            // registered under the name FEEDJI.
            new ViewModelLocator();
            var viewModel = new LoginViewModel(_logger, ServiceLocator.Current.GetInstance<ILoginService>("FEEDJI")) { PractitionerPosition = practitionerPosition };
            return new FeedjiLoginView(viewModel).ShowDialog() == true;
        });

        public CybeNoResponse ShowFeedjiSetPatientView(int patientId) => ShowWindow(() =>
        {
            new ViewModelLocator();
            // The patient view takes its data context directly; YES only when its dialog returns
            // true.
            return new FeedjiMutuelleView { DataContext = new FeedjiMutuelleViewModel(patientId) }.ShowDialog() == true;
        });

        /// <summary>
        /// Opens the screen that sends the quote to Feedji and waits for its answer.
        /// </summary>
        public CybeNoResponse ShowAddFeedjiDevis(int practitionerPosition, int patientId, int devisId) => ShowWindow(() =>
        {
            new ViewModelLocator();
            var viewModel = new AddNewDevisAndWaitViewModel(practitionerPosition, patientId, devisId, _logger,
                ServiceLocator.Current.GetInstance<IThirdPartyService>(), ServiceLocator.Current.GetInstance<IPatientService>());
            new FeediAddNewDevisAndWaitView { DataContext = viewModel }.ShowDialog();
            // The answer is the view model's SaveSuccess, not the dialog result.
            return viewModel.SaveSuccess;
        });

        /// <summary>
        /// The status of the quote sent to Feedji in the Message, its error message after it; NO when
        /// the quote was never sent.
        /// </summary>
        public CybeNoResponse GetFeedjiDevisStatus(int practitionerPosition, int patientId, int devisId) => Run(async () =>
        {
            var devis = await _api.GetFeedjiDevisAsync(practitionerPosition, patientId, devisId);
            if (devis == null)
                return Response(EXCyvelixResponseStatus.NO);
            // The stored status is cast to the Feedji status enum. Its name alone is the Message,
            // followed by the error message when there is one.
            var status = (PeltaTro.ThirdParty.Feedji.EFeedjiStatus)devis.Status;
            return Response(EXCyvelixResponseStatus.YES, string.IsNullOrEmpty(devis.ErrorMessage) ? status.ToString() : $"{status} {devis.ErrorMessage}");
        });

        #endregion

        #region Helpers

        /// <summary>
        /// Runs on the dispatcher of the host's UI thread (taken by Init).
        /// </summary>
        private static void OnUi(Action action) => DispatcherService.Dispatcher.Invoke(action);

        /// <summary>
        /// Opens a window of the service: YES when the user validated it, NO when not.
        /// </summary>
        private CybeNoResponse ShowWindow(Func<bool> show)
        {
            // Before Init no window opens, and the status is NOT_INIT.
            if (_api == null)
                return Response(EXCyvelixResponseStatus.NOT_INIT, "CybeNo n'est pas initialisé");
            try
            {
                bool validated = false;
                // The whole window lifetime, from creation to the dialog result, runs inside one
                // dispatcher call.
                OnUi(() => validated = show());
                return Response(validated ? EXCyvelixResponseStatus.YES : EXCyvelixResponseStatus.NO);
            }
            catch (Exception ex)
            {
                _logger?.Error("CybeNoCoreService", ex);
                return Response(EXCyvelixResponseStatus.MAIN_FAILURE, ex.Message);
            }
        }

        /// <summary>
        /// The short-notice list's API on the service's server and hub, built on first use (its
        /// relay needs the UI dispatcher that Init took).
        /// </summary>
        private CybeNoResponse RunShortNotice(Func<IShortNoticeListApi, CybeNoResponse> call)
        {
            // The short-notice API needs the server found by Init, so it cannot be used before
            // Init.
            if (_api == null)
                return Response(EXCyvelixResponseStatus.NOT_INIT, "CybeNo n'est pas initialisé");
            try
            {
                // Built only once. It shares the SMS and recall services and the Cyvelix hub
                // client of Init, with its own hub client on the same server address.
                if (_shortNotice == null)
                {
                    var proxy = new OblaDorProxyConfiguration { Uri = _server.Uri };
                    var rest = new RestClient();
                    // The short-notice services take the log of SCLogManager's current context,
                    // not _logger.
                    var log = SCLogManager.CurrentContext;
                    _shortNotice = new ShortNoticeListApi(new EntryService(proxy, rest, log), new AreaService(proxy, rest, log), new PatientService(proxy, rest, log),
                        _smsService, _recallService, new OblaDorHubClient(new OblaDorServerRelay(log), proxy, rest, log), _cyvelixHubClient,
                        new PractitionerService(proxy, rest, log), log);
                }
                // Exceptions thrown by the call itself are caught below as well.
                return call(_shortNotice);
            }
            catch (Exception ex)
            {
                _logger?.Error("CybeNoCoreService - liste de rappel", ex);
                // The inner exception's message is preferred when there is one, since a
                // synchronous wait over a task wraps the real error.
                return Response(EXCyvelixResponseStatus.MAIN_FAILURE, ex.InnerException?.Message ?? ex.Message);
            }
        }

        /// <summary>
        /// The single constructor of every CybeNoResponse returned here, with a null message by
        /// default.
        /// </summary>
        private static CybeNoResponse Response(EXCyvelixResponseStatus code, string message = null)
            => new CybeNoResponse { Code = code, Message = message };

        /// <summary>
        /// Runs an asynchronous call of the API to its end; NOT_INIT before Init, MAIN_FAILURE with
        /// the error's message when it fails.
        /// </summary>
        private CybeNoResponse Run(Func<Task<CybeNoResponse>> call)
        {
            // Every Run caller reports NOT_INIT before Init without touching _api.
            if (_api == null)
                return Response(EXCyvelixResponseStatus.NOT_INIT, "CybeNo n'est pas initialisé");
            try
            {
                // The task is run to its end on the calling thread, so the host receives a
                // finished result.
                return SyncAsyncHelper.RunSync(call);
            }
            catch (Exception ex)
            {
                // Failures are logged under the service's name and returned with the exception's
                // own message.
                _logger?.Error("CybeNoCoreService", ex);
                return Response(EXCyvelixResponseStatus.MAIN_FAILURE, ex.Message);
            }
        }

        /// <summary>
        /// The value of an asynchronous call of the API; the type's default before Init or when it
        /// fails.
        /// </summary>
        private T Call<T>(Func<Task<T>> call)
        {
            // Before Init the type's default comes back: null for references and arrays, false for
            // bool, null for a nullable.
            if (_api == null)
                return default(T);
            try
            {
                // Same synchronous wait as Run. Errors are logged and become the default value
                // instead of a status.
                return SyncAsyncHelper.RunSync(call);
            }
            catch (Exception ex)
            {
                _logger?.Error("CybeNoCoreService", ex);
                return default(T);
            }
        }

        #endregion Helpers
    }
}
