/*
 * Drives the window that compares data read from a card with the stored patient file and with data
 * returned by ADRi requests. Native code hands in unmanaged structures through InitData or
 * InitCompareBaseADRi. Each valid client is converted and wrapped in a DataComparerViewModel kept
 * in InfosBeneficiaires, and the selected one is opened in Cyvelix through the hub client. Other
 * view models reach this class through the MVVM Light Messenger. ADRi and save requests are copied
 * into unmanaged buffers and raised through OnReadADRiData and OnSaveMergedData. The answers come
 * back through FillADRiDatas and GiveSaveDataFeedback, which free those buffers and run the stored
 * callbacks. Reset must run before each new reading.
 */
using CaldelixNetLib.Converter;
using CaldelixNetLib.Interop;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using CalbeVo.Diagnostic;
using PeltaTro.CaldelixNetModel.EntitiesV3;
using PeltaTro.DMP;
using PeltaTro.EntitiesV3;
using Cyvelix.Presentation.Controls;
using Cyvelix.Presentation.Helpers;
using Cyvelix.Presentation.Managers;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.Services;
using Cyvelix.WebApi.Client.Services.DMP;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using LordaLin.Services;
using LordaLin.ViewModel.DMP;
using static CaldelixNetLib.Interop.InteropBtrieve;
using static LordaLin.MvvmMessengerHelper;

namespace LordaLin.ViewModel
{
    /// <summary>
    /// Acts as the hub between the messenger traffic of the comparer view models and the
    /// pointer-based entry points called from native code. It also holds the shared window state
    /// (selection, API availability, saving flags) that CanSave combines.
    /// </summary>
    public class CarteVitaleViewModel : ViewModelBase
    {
        #region fields

        private const string LogPrefix = "CV - CarteVitaleViewModel";
        private readonly ILogManager _logger;
        private readonly IPatientService _patientService;
        private readonly ICarteVitaleService _carteVitaleService;
        private readonly ICyvelixHubClient _cyvelixHubClient;
        private readonly IDossierConflictSynchronisationService _dossierConflictSynchronisationService;
        private readonly IFamillePayeurService _famillePayeurService;
        private readonly IWebApiShunterService _webApiShunterService;
        private readonly IWindowInteropHelperService _windowInteropHelperService;
        private readonly IDMPSessionService _sessionDMPService;
        /// <summary>
        /// Holds the message of the latest SEND_DATA request until GiveSaveDataFeedback answers it.
        /// Only one is kept, so a newer SEND_DATA replaces an unanswered one.
        /// </summary>
        private ADRiNotificationMessageAction<ADRiNotificationMessageResult> SaveDataRequestCallbackAction;
        /// <summary>
        /// Holds the ADRi request currently in flight. When it is non-null, a new GET_ADRIDATAS is
        /// queued instead of sent, and FillADRiDatas answers this message when the response
        /// arrives.
        /// </summary>
        private ADRiNotificationMessageAction<ADRiNotificationMessageResult> ADRiRequestCallbackAction;
        /// <summary>
        /// Single-slot queue for ADRi requests that arrive while one is in flight. FillADRiDatas
        /// sends it after the current response has been delivered.
        /// </summary>
        private ADRiNotificationMessageAction<ADRiNotificationMessageResult> ADRiWaitingRequest;
        /// <summary>
        /// Set by SaveDataAndQuitCommand. When the save finishes, the GetPatient end-of-treatment
        /// message or GiveSaveDataFeedback read it and send CLOSE_CARTEVITALEWINDOW instead of
        /// leaving the window open.
        /// </summary>
        private bool WindowWaitingForClose { get; set; }

        /// <summary>
        /// Backing field for MessageType. Writing through the property also keeps HasMessage in
        /// step.
        /// </summary>
        private CarteVitaleMessageWindow _MessageType;
        private bool _HasMessage;

        private bool _IsBeneficiaireSelected;
        private bool _ApiIsOk;
        private bool _DossierConflict;
        private bool _CanSave;
        private bool _WindowSavingPatient;
        private ADRiMode _ADRiMode;
        /// <summary>
        /// Recreated on every Reset and passed to each comparer's TryFindDMP. It is cancelled by
        /// the next Reset or by a CPS card status change, which stops lookups that still belong to
        /// an earlier reading.
        /// </summary>
        private CancellationTokenSource _tokenCancelDMPrefresh;

        #endregion fields

        #region Constructor

        /// <summary>
        /// Stores the injected services, subscribes to the messenger channels that drive this
        /// window and, in the designer only, fills sample comparers. Every service except _logger
        /// is used without a null check somewhere in this class.
        /// </summary>
        public CarteVitaleViewModel(ILogManager logger, IPatientService patientService
            , ICarteVitaleService carteVitaleService, ICyvelixHubClient cyvelixHubClient
            , IDossierConflictSynchronisationService dossierConflictSynchronisationService
            , IFamillePayeurService famillePayeurService
            , IWebApiShunterService webApiShunterService
            , IWindowInteropHelperService windowInteropHelperService
            , IDMPSessionService sericeDMP
            )
        {
            _logger = logger;
            _patientService = patientService;
            _carteVitaleService = carteVitaleService;
            _cyvelixHubClient = cyvelixHubClient;
            _dossierConflictSynchronisationService = dossierConflictSynchronisationService;
            _famillePayeurService = famillePayeurService;
            _webApiShunterService = webApiShunterService;
            _windowInteropHelperService = windowInteropHelperService;
            _sessionDMPService = sericeDMP;
            _logger?.Info($"{LogPrefix} - Constructeur => Start...");

            // Keeps DossierConflict in step with the shared conflict service. Every change goes
            // through the property setter, which also raises CanSave.
            if (_dossierConflictSynchronisationService != null)
                _dossierConflictSynchronisationService.DossierConflictChanged += (res) =>
                {
                    DossierConflict = res;
                };

            // Runs only in the XAML designer. It fills InfosBeneficiaires with sample comparers so
            // each visual state can be previewed: closed ADRi, ambiguous homonyms, ADRi error, and
            // a full record with address.
            if (IsInDesignMode)
            {
                ComparerMode = WindowCompareMode.Normal;

                if (ComparerMode == WindowCompareMode.Normal)
                {
                    // Ranks of the sample comparers start at 1 and are post-incremented, so the
                    // four Normal-mode samples get ranks 1 to 4.
                    int rangTest = 1;

                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("1 rue de l'Exemple");
                    sb.AppendLine("");
                    sb.AppendLine("00000 Villexemple");

                    // cas ADRi fermé
                    InfosBeneficiaires.Add(new DataComparerViewModel(rangTest++)
                    {
                        CarteVitale = new DataClientViewModel()
                        {
                            Nom = "Nom1",
                            Prenom = "Prenom1",
                            NumeroSS = "111111111111111",
                            DateNaissance = new DateTime(1976, 02, 15),
                            DroitsAMO = "Droits ouverts",
                            IsAMOOpen = true,
                            DroitsAMC = "Droits ouverts",
                            IsAMCOpen = true,
                            IsSelectedAdresse = true,
                            EstAssure = true
                        },
                        DossierPatient = new DataClientViewModel()
                        {
                            Nom = "UnNomAssezLongAAAAAAAA",
                            Prenom = "UnPrenomAssezLongAAAAAAAA",
                            DateNaissance = new DateTime(1976, 02, 15),
                            NumeroSS = "111111111111111",
                            IDDossier = 12345,
                            DroitsAMO = "Droits ouverts",
                            IsAMOOpen = true,
                            DMatchLevel = PatientMatchLevel.LEVEL_3,
                            IsSelectedAMO = true,
                            EstPayeur = true
                        },
                        DState = DataComparerViewModel.DossierState.IsOk,
                        ADRiMsg = DataComparerViewModel.ADRiMessage.WaitingForResponse
                    });

                    // cas ambigu
                    InfosBeneficiaires.Add(new DataComparerViewModel(rangTest++)
                    {
                        CarteVitale = new DataClientViewModel()
                        {
                            Nom = "Nom2",
                            Prenom = "Prenom2",
                            DateNaissance = new DateTime(1988, 10, 15),
                            NumeroSS = "211111111111111",
                        },
                        DState = DataComparerViewModel.DossierState.IsAmbigous,
                        HasHomonyms = true,
                        DossierHomonymes = new ThreadSafeObservableCollection<PatientResourceViewModel>(new PatientResourceViewModel[]
                        {
                            new PatientResourceViewModel()
                            {
                                Nom = "Nom2",
                                Prenom = "Prenom2",
                                NumSS ="211111111111111",
                                DateNaissance = new DateTime(1988, 10, 15),
                                Match = PatientMatchLevel.LEVEL_4
                            },
                            new PatientResourceViewModel()
                            {
                                Nom = "Nom2",
                                Prenom = "Prenom2",
                                NumSS ="211111111111111",
                                DateNaissance = new DateTime(1988, 10, 15),
                                Match = PatientMatchLevel.LEVEL_4
                            },
                            new PatientResourceViewModel()
                            {
                                Nom = "Nom2",
                                Prenom = "Prenom2",
                                NumSS ="211111111111111",
                                DateNaissance = new DateTime(1988, 10, 15),
                                Match = PatientMatchLevel.LEVEL_3
                            },
                            new PatientResourceViewModel()
                            {
                                Nom = "Nom2",
                                Prenom = "Prenom4",
                                DateNaissance = new DateTime(1988, 10, 15),
                                Match = PatientMatchLevel.LEVEL_2
                            },
                                new PatientResourceViewModel()
                            {
                                Nom = "Nom2",
                                Prenom = "Prenom2",
                                Match = PatientMatchLevel.LEVEL_1
                            },
                        }),
                        ADRiMsg = DataComparerViewModel.ADRiMessage.WaitingForAction
                    });

                    // cas erreur ADRi
                    InfosBeneficiaires.Add(new DataComparerViewModel(rangTest++)
                    {
                        CarteVitale = new DataClientViewModel()
                        {
                            Nom = "Nom3",
                            Prenom = "Prenom3",
                            DateNaissance = new DateTime(1990, 07, 21),
                            NumeroSS = "211111111111111",
                        },
                        ADRiMsg = DataComparerViewModel.ADRiMessage.HasError
                    });

                    // cas with adresse
                    InfosBeneficiaires.Add(new DataComparerViewModel(rangTest++)
                    {
                        CarteVitale = new DataClientViewModel()
                        {
                            Nom = "UnNomAssezLongAAAAAAAA4",
                            Prenom = "UnPrenomAssezLongAAAAAAAA4",
                            DateNaissance = new DateTime(2000, 05, 03),
                            NumeroSS = "111111111111111",
                            DroitsAMO = "Droits ouverts",
                            IsAMOOpen = true,
                            DroitsAMC = "Droits ouverts",
                            IsAMCOpen = true,
                            IsSelectedAdresse = true,
                            IsSelectedAMC = true,
                            Caisse = "123",
                            Centre = "45",
                            MaterStr = "Du 01/01/2018 au 01/10/2018",
                            ALDStr = "Pas d'ALD",
                            FSVStr = "FSV Liste",
                            ATStr = "Aucun",
                            IsSelectedIdentite = true,
                            CodeService = "10",
                            CodeServiceStr = "10 - Sortant CSS"
                        },
                        DossierPatient = new DataClientViewModel()
                        {
                            Nom = "Nom4",
                            Prenom = "Prenom4",
                            DateNaissance = new DateTime(2000, 05, 03),
                            NumeroSS = "111111111111111",
                            IDDossier = 98765,
                            DroitsAMO = "Droits ouverts",
                            IsAMOOpen = true,
                            DMatchLevel = PatientMatchLevel.LEVEL_1,
                            IsSelectedAMO = true,
                            Adresse = sb.ToString(),
                            IsSelectedAdresse = true
                        },
                        DState = DataComparerViewModel.DossierState.IsOk,
                        DonneesADRi = new DataClientViewModel()
                        {
                            Nom = "Nom4",
                            Prenom = "Nom4",
                            DateNaissance = new DateTime(2000, 05, 03),
                            NumeroSS = "111111111111111",
                            DroitsAMO = "Droits fermés",
                            IsAMOOpen = false,
                            DroitsAMC = "Droits fermés",
                            IsAMCOpen = false,
                            IsAMCEnabled = false
                        },
                        AMOCompareResult = 0x3ff,
                        ShowAdresse = false
                    });

                    // Selects the fourth sample, the one with address and ADRi data. Because the
                    // setter runs, this also tries to open dossier 98765 in Cyvelix.
                    SelectedComparerIndex = 3;
                }
                else if (ComparerMode == WindowCompareMode.JustCompare)
                {
                    InfosBeneficiaires.Add(new DataComparerViewModel(1)
                    {
                        ComparerMode = ComparerMode,
                        DossierPatient = new DataClientViewModel()
                        {
                            ComparerMode = ComparerMode,
                            Nom = "Nom4",
                            Prenom = "Prenom4",
                            DateNaissance = new DateTime(2000, 05, 03),
                            NumeroSS = "111111111111111",
                            IDDossier = 98765,
                            DroitsAMO = "Droits ouverts",
                            IsAMOOpen = true,
                            DMatchLevel = PatientMatchLevel.LEVEL_1,
                            IsSelectedAMO = true,
                        },
                        DState = DataComparerViewModel.DossierState.IsOk,
                        DonneesADRi = new DataClientViewModel()
                        {
                            ComparerMode = ComparerMode,
                            Nom = "Nom4",
                            Prenom = "Nom4",
                            DateNaissance = new DateTime(2000, 05, 03),
                            NumeroSS = "111111111111111",
                            DroitsAMO = "Droits fermés",
                            IsAMOOpen = false,
                            DroitsAMC = "Droits fermés",
                            IsAMCOpen = false
                        },
                    });

                    SelectedComparerIndex = 0;
                }
            }

            // Answers TEST_APISTATE requests. The message Target carries the dossier id, which is
            // cast to int, and the callback receives the result of TestApiStateAsync once the
            // lookup completes.
            Messenger.Default.Register<NotificationMessageAction<bool>>(this, async x =>
            {
                if (x.Notification == MvvmMessengerHelper.TEST_APISTATE)
                {
                    var apiOk = await TestApiStateAsync((int)x.Target);
                    x.Execute(apiOk);
                }
            });

            // Single entry for ADRi data requests and save requests coming from the comparers.
            // Both are bridged to native code through unmanaged buffers and events.
            Messenger.Default.Register<ADRiNotificationMessageAction<ADRiNotificationMessageResult>>(this, x =>
            {
                if (x.Notification == MvvmMessengerHelper.GET_ADRIDATAS)
                {
                    // No request in flight: this one becomes current and is sent at once. Its
                    // answer arrives later through FillADRiDatas.
                    if (ADRiRequestCallbackAction == null)
                    {
                        ADRiRequestCallbackAction = x;
                        _logger?.Info($"{LogPrefix} - Réception d'un message {MvvmMessengerHelper.GET_ADRIDATAS} => Envoi de la requête.");
                        SendADRiRequest(x.Sender, x.Data);
                    }
                    else
                    {
                        // Only one request can wait. An older waiting request is answered
                        // immediately with a new, empty result so its sender is not left hanging,
                        // and the newer one takes its place.
                        if (ADRiWaitingRequest != null)
                            ADRiWaitingRequest.Execute(new ADRiNotificationMessageResult());
                        ADRiWaitingRequest = x;
                        _logger?.Info($"{LogPrefix} - Réception d'un message {MvvmMessengerHelper.GET_ADRIDATAS} => Mise en attente...");
                    }
                }
                else if (x.Notification == MvvmMessengerHelper.SEND_DATA)
                {
                    // The message is kept so GiveSaveDataFeedback can run its callback once the
                    // native side reports the save result.
                    SaveDataRequestCallbackAction = x;
                    _logger?.Info($"{LogPrefix} - Réception d'un message {MvvmMessengerHelper.SEND_DATA} => Envoi de la requête.");
                    SendSaveDataRequest(x.Sender, x.MergedData);
                }
            });

            // Mirrors API_STATE broadcasts from other senders. Messages sent by this instance's
            // own TestApiStateAsync are skipped, because that method has already set ApiIsOk.
            Messenger.Default.Register<BooleanNotificationMessage>(this, x =>
            {
                if (x.Notification == API_STATE)
                {
                    // On a reçu le message de test de connexion à l'api et on (re)conserve les informations
                    if (x.Sender != this)
                        ApiIsOk = x.Value;
                }
            });

            // Switches the message area to the homonym chooser or the payer chooser. Other
            // notifications on this channel are ignored.
            Messenger.Default.Register<CarteVitaleMessageWindowAction<CarteVitaleMessageWindowDataResult>>(this, x =>
            {
                if (x.Notification == MSG_CHOOSE_HOMONYM)
                    MessageType = CarteVitaleMessageWindow.CHOOSE_HOMONYM;
                else if (x.Notification == MSG_CHOOSE_PAYEUR)
                    MessageType = CarteVitaleMessageWindow.CHOOSE_PAYEUR;
            });

            // MSG_NONE is tested on its own. The following else-if chain handles the remaining
            // notifications, which are distinct values, so each message matches at most one
            // branch.
            Messenger.Default.Register<NotificationMessage>(this, x =>
            {
                if (x.Notification == MvvmMessengerHelper.MSG_NONE)
                    MessageType = CarteVitaleMessageWindow.NONE;
                if (x.Notification == MvvmMessengerHelper.MSG_DMP_MANAGE)
                    MessageType = CarteVitaleMessageWindow.DMP_MANAGE;
                else if (x.Notification == MvvmMessengerHelper.DATASELECTIONCHANGED)
                {
                    // Selection changes inside a comparer change SomeNewDataSelected, which
                    // CanSave reads, so bindings are told to re-read it.
                    RaisePropertyChanged(() => CanSave);
                }
                else if (x.Notification == MvvmMessengerHelper.CARTEVITALEWINDOW_CLOSING)
                {
                    // Closing the window drops all comparers, buffers and pending callbacks, so a
                    // later reading starts empty.
                    Reset();
                }
                else if (x.Notification == MvvmMessengerHelper.LOAD_IN_CYVELIX)
                {
                    // Called without awaiting. Any failure is logged inside the method.
                    LoadPatientFolderInCyvelixAsync();
                }
                else if (x.Notification == MvvmMessengerHelper.SAVE_SELECTEDDATA_ABORTED)
                {
                    // A cancelled save clears both saving flags, so the window neither closes nor
                    // stays blocked, and the save buttons become usable again.
                    WindowWaitingForClose = false;
                    WindowSavingPatient = false;
                    RaisePropertyChanged(() => CanSave);
                }
            });

            // Marks the end of a patient save (GetPatient). If the user chose save-and-quit, the
            // window is closed now. The saving flag is cleared in either case, and CanSave is
            // refreshed for every treatment type.
            Messenger.Default.Register<EndOfTreatmentNotificationMessage>(this, x =>
            {
                if (x.Value == EndOfTreatmentNotificationMessage.Treatment.GetPatient)
                {
                    if (WindowWaitingForClose)
                    {
                        Messenger.Default.Send(new NotificationMessage(CLOSE_CARTEVITALEWINDOW));
                    }
                    WindowSavingPatient = false;
                }
                RaisePropertyChanged(() => CanSave);
            });

            _logger?.Info($"{LogPrefix} - Constructeur => End");
        }

        #endregion Constructor

        #region properties

        public CarteVitaleMessageWindow MessageType
        {
            get => _MessageType;
            set
            {
                Set(ref _MessageType, value);
                // HasMessage is derived here rather than set independently, so it is true exactly
                // when MessageType is anything other than NONE.
                HasMessage = _MessageType != CarteVitaleMessageWindow.NONE;
            }
        }

        public bool HasMessage
        {
            get => _HasMessage;
            set => Set(ref _HasMessage, value);
        }

        /// <summary>
        /// Index positions in this collection are what SelectedComparerIndex and SendADRiRequest
        /// use, while ComparerIndex on each item is what LoadPatientFolderInCyvelixAsync looks for.
        /// </summary>
        private ThreadSafeObservableCollection<DataComparerViewModel> _InfosBeneficiaires = new ThreadSafeObservableCollection<DataComparerViewModel>();

        /// <summary>
        /// Référentiel des informations Carte Vitale / Dossier patient.
        /// </summary>
        public ThreadSafeObservableCollection<DataComparerViewModel> InfosBeneficiaires
        {
            get => _InfosBeneficiaires;

            set => Set(ref _InfosBeneficiaires, value);
        }

        /// <summary>
        /// -1 means no comparer selected. Reset returns the index to this value.
        /// </summary>
        private int _SelectedComparerIndex = -1;

        /// <summary>
        /// Index du comparateur actif.
        /// </summary>
        public int SelectedComparerIndex
        {
            get { return _SelectedComparerIndex; }
            set
            {
                // Assigning the current value does nothing, so reselecting the same row neither
                // reloads the patient file nor raises events.
                if (_SelectedComparerIndex != value)
                {
                    // Only a real selection (0 or more) asks Cyvelix to show the file, and the
                    // call is not awaited. Setting -1 just updates the flags below.
                    if (Set(ref _SelectedComparerIndex, value) && value >= 0)
                    {
                        LoadPatientFolderInCyvelixAsync();
                    }

                    // Example: setting 2 makes IsBeneficiaireSelected true, and setting -1 makes
                    // it false.
                    IsBeneficiaireSelected = (value >= 0);
                    RaisePropertyChanged(() => CanSave);
                    RaisePropertyChanged(() => SelectedComparer);
                }
            }
        }

        /// <summary>
        /// Référence sur le comparateur actif.
        /// </summary>
        public DataComparerViewModel SelectedComparer
        {
            get
            {
                // Guards against an index left over after the list shrank. For example, index 0 on
                // an empty list after Clear yields null instead of throwing.
                if (SelectedComparerIndex < 0 || SelectedComparerIndex >= InfosBeneficiaires.Count)
                    return null;
                else
                    return InfosBeneficiaires[SelectedComparerIndex];
            }
        }

        /// <summary>
        /// Test s'il y a bien un comparateur actif.
        /// </summary>
        public bool IsBeneficiaireSelected
        {
            get => _IsBeneficiaireSelected;
            set
            {
                Set(ref _IsBeneficiaireSelected, value);
                RaisePropertyChanged(() => CanSave);
            }
        }

        /// <summary>
        /// Test s'il l'Api est connecté à la base de données.
        /// </summary>
        public bool ApiIsOk
        {
            get => _ApiIsOk;
            set
            {
                Set(ref _ApiIsOk, value);
                RaisePropertyChanged(() => CanSave);
            }
        }

        /// <summary>
        /// Test s'il y a conflit parce que plusieurs fenêtres de la Carte Vitale sont ouvertes.
        /// </summary>
        public bool DossierConflict
        {
            get => _DossierConflict;
            set
            {
                Set(ref _DossierConflict, value);
                RaisePropertyChanged(() => CanSave);
            }
        }

        /// <summary>
        /// Test tous les facteurs qui permettent de sauvegarder les informations.
        /// </summary>
        public bool CanSave
        {
            get
            {
                // Every condition must hold. Something is selected; the API answered or the
                // shunter service is available; the selected comparer has new data chosen, is not
                // waiting for an ADRi answer and is not saving; its dossier is not in conflict;
                // and no window-level save is running.
                if (IsBeneficiaireSelected
                  && (ApiIsOk || _webApiShunterService.IsAvailable())
                  && SelectedComparer != null
                  && SelectedComparer.SomeNewDataSelected
                  && SelectedComparer.ADRiMsg != DataComparerViewModel.ADRiMessage.WaitingForResponse
                  && !SelectedComparer.Saving
                  && !(SelectedComparer.DossierPatient?.DossierConflict ?? false)
                  && !WindowSavingPatient)
                    return true;
                else
                    return false;
            }

            set => Set(ref _CanSave, value);
        }

        public bool WindowSavingPatient
        {
            get => _WindowSavingPatient;
            set
            {
                Set(ref _WindowSavingPatient, value);
                RaisePropertyChanged(() => WindowSavingPatient);
            }
        }

        public ADRiMode Mode
        {
            get => _ADRiMode;
            set => Set(ref _ADRiMode, value);
        }

        /// <summary>
        /// Label shown for the current ADRi mode. Any value outside the three named members gives
        /// an empty string.
        /// </summary>
        public string ModeStr
        {
            get
            {
                switch (Mode)
                {
                    case ADRiMode.Manuel:
                        return "manuel";

                    case ADRiMode.Automatique:
                        return "systématique";

                    case ADRiMode.Cible:
                        return "ciblé (ADRi n'est interrogé de façon automatique que si les droits AMO sont fermés sur la carte Vitale)";

                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Starts as Normal. InitCompareBaseADRi switches it to JustCompare, and Reset puts it
        /// back.
        /// </summary>
        private WindowCompareMode _ComparerMode = WindowCompareMode.Normal;
        public WindowCompareMode ComparerMode
        {
            get => _ComparerMode;
            set => Set(ref _ComparerMode, value);
        }

        /// <summary>
        /// Manuel is member 0 and so the default. In that mode InitData preselects the first
        /// comparer, while the other modes leave the selection empty.
        /// </summary>
        public enum ADRiMode
        {
            Manuel,

            Automatique,

            Cible
        }

        /// <summary>
        /// Numbering starts at 1, so JustCompare is 2 and a default-initialised value (0) matches
        /// neither member.
        /// </summary>
        public enum WindowCompareMode
        {
            Normal = 1,
            JustCompare
        }

        private Guid _machineId = Guid.Empty;
        public Guid MachineId
        {
            get
            {
                // The fingerprint is read once and cached. It is read again only while the cached
                // value is still Guid.Empty.
                if (_machineId == Guid.Empty)
                    _machineId = CalbeVo.Security.FingerPrint.MachineId;
                return _machineId;
            }
        }

        #endregion Properties

        #region publics methods

        /// <summary>
        /// Unmanaged copies of the last ADRi request and the last save request. They stay allocated
        /// while the native side works on them and are freed by the matching answer method, by
        /// FreeHGlobalPtr or by Reset.
        /// </summary>
        private IntPtr ptr_ADRi = IntPtr.Zero;
        private IntPtr ptr_SaveData = IntPtr.Zero;
        /// <summary>
        /// Raised with the unmanaged request buffer. The handler must not free it, because this
        /// class frees it when the answer arrives.
        /// </summary>
        public delegate void ADRiEventHandler(object sender, IntPtr data);
        /// <summary>
        /// Same as ADRiEventHandler, plus the rank of the comparer that asked, so the answer can be
        /// matched to it.
        /// </summary>
        public delegate void ADRiRankEventHandler(object sender, IntPtr data, int rank);
        public event ADRiRankEventHandler OnReadADRiData;
        public event ADRiEventHandler OnSaveMergedData;

        /// <summary>
        /// Converts the merged patient data to the native layout, copies it into a fresh HGlobal
        /// block and raises OnSaveMergedData without waiting for its handlers. It returns false,
        /// with the block freed, if any step throws.
        /// </summary>
        private bool SendSaveDataRequest(object sender, PatientCarteDataV3 data)
        {
            try
            {
                _logger?.Info($"{LogPrefix} - SendSaveDataRequest => Copie des données d'entrée dans une zone mémoire non managée...");
                // The block is sized from the native struct, not the managed one, because the
                // native code reads it with that layout.
                ptr_SaveData = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(caldelixPatientCarteData)));
                // fDeleteOld is false because the block was just allocated and holds no earlier
                // structure whose embedded allocations would need freeing.
                Marshal.StructureToPtr(CaldelixHelper.ConversionNetToCaldelix<PatientCarteDataV3, caldelixPatientCarteData>(data), ptr_SaveData, false);
                _logger?.Info($"{LogPrefix} - SendSaveDataRequest => Copie des données OK. Envoi de la demande.");
                // BeginInvoke runs the handler on a thread-pool thread, so this method returns
                // before the save is processed. With no subscriber nothing is sent and the buffer
                // waits for Reset or FreeHGlobalPtr.
                OnSaveMergedData?.BeginInvoke(sender, ptr_SaveData, null, null);
            }
            catch (Exception ex)
            {
                _logger?.Error($"{LogPrefix} - SendSaveDataRequest", ex);

                // The pointer is only non-zero here if the allocation succeeded before a later
                // step threw. Zeroing it keeps FreeHGlobalPtr from freeing it twice.
                if (ptr_SaveData != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptr_SaveData);
                    ptr_SaveData = IntPtr.Zero;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same pattern as SendSaveDataRequest for an ADRi query. It also works out which comparer
        /// the answer belongs to, and returns false with the buffer freed if any step throws.
        /// </summary>
        private bool SendADRiRequest(object sender, ClientCarteAdri data)
        {
            try
            {
                _logger?.Info($"{LogPrefix} - SendADRiRequest => Copie des données d'entrée dans une zone mémoire non managée...");
                ptr_ADRi = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(caldelixClientCarteAdri)));
                Marshal.StructureToPtr(CaldelixHelper.ConversionNetToCaldelix<ClientCarteAdri, caldelixClientCarteAdri>(data), ptr_ADRi, false);
                _logger?.Info($"{LogPrefix} - SendADRiRequest => Copie des données OK. Envoi de la demande.");
                int rang;
                // A comparer sender is identified by its position in InfosBeneficiaires, so the
                // third item gives rank 2, and an item no longer in the list gives -1. Any other
                // sender falls back to the current selection.
                if (sender is DataComparerViewModel dataView)
                    rang = InfosBeneficiaires.IndexOf(dataView);
                else
                    rang = SelectedComparerIndex;
                // The rank travels with the buffer so the native side can report which comparer it
                // is answering.
                OnReadADRiData?.BeginInvoke(sender, ptr_ADRi, rang, null, null);
                // Bindings re-read CanSave once a request has gone out.
                RaisePropertyChanged(() => CanSave);
            }
            catch (Exception ex)
            {
                _logger?.Error($"{LogPrefix} - SendADRiRequest", ex);
                if (ptr_ADRi != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptr_ADRi);
                    ptr_ADRi = IntPtr.Zero;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fonction d'entrée de la librairie C++.
        /// </summary>
        public bool FillADRiDatas(IntPtr ptrADRiDatas)
        {
            // The answer to the request held in ADRiRequestCallbackAction. Without a pending
            // request the data is ignored and only CanSave is refreshed.
            _logger?.Info($"{LogPrefix} - FillADRiDatas => Réception de données ADRi");
            if (ADRiRequestCallbackAction != null)
            {
                try
                {
                    // The native side has answered, so the request buffer is no longer needed and
                    // is freed before anything else can fail.
                    if (ptr_ADRi != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(ptr_ADRi);
                        ptr_ADRi = IntPtr.Zero;
                    }

                    ADRiNotificationMessageResult result = new ADRiNotificationMessageResult();

                    // A zero pointer means the query produced nothing. The callback then gets
                    // Success false and no Data.
                    if (IntPtr.Zero != ptrADRiDatas)
                    {
                        _logger?.Info($"{LogPrefix} - FillADRiDatas => Conversion des données d'entrée");
                        var caldelixClientCarteAdri = Marshal.PtrToStructure<caldelixClientCarteAdri>(ptrADRiDatas);
                        // The native structure is first copied into a managed struct and then
                        // converted to the .NET model, so nothing keeps pointing at ptrADRiDatas
                        // after this call.
                        var data = CaldelixHelper.ConversionCaldelixToNet<caldelixClientCarteAdri, ClientCarteAdri>(caldelixClientCarteAdri);

                        _logger?.Info($"{LogPrefix} - FillADRiDatas => Conversion OK. Appel du Callback");
                        result.Data = data;
                        result.Success = true;
                    }
                    else
                    {
                        result.Success = false;
                    }

                    // The original requester receives its answer before the queued request is
                    // considered.
                    ADRiRequestCallbackAction.Execute(result);
                    _logger?.Info($"{LogPrefix} - FillADRiDatas => Vérification de la présence d'un appel ADRi en attente et exécution.");
                    // If a request was queued and sending it succeeds, it becomes the current
                    // request and the queue slot is emptied. Otherwise the current slot is
                    // cleared, so the next GET_ADRIDATAS is sent directly.
                    if (ADRiWaitingRequest != null && SendADRiRequest(ADRiWaitingRequest.Sender, ADRiWaitingRequest.Data))
                    {
                        _logger?.Info($"{LogPrefix} - FillADRiDatas => Appel en attente déclenché avec succés.");
                        ADRiRequestCallbackAction = ADRiWaitingRequest;
                        ADRiWaitingRequest = null;
                    }
                    else
                        ADRiRequestCallbackAction = null;
                }
                catch (Exception ex)
                {
                    // On an exception the method returns false before CanSave is refreshed,
                    // leaving the callback fields as they were at that point.
                    _logger?.Error($"{LogPrefix} - FillADRiDatas", ex);
                    return false;
                }
            }
            else
              _logger?.Info($"{LogPrefix} - FillADRiDatas - Aucun Callback en attente => Fin");

            RaisePropertyChanged(() => CanSave);
            return true;
        }

        /// <summary>
        /// Called when the native side has finished a save. It frees the save buffer and hands the
        /// outcome, plus whether the window should close, to the component that sent SEND_DATA.
        /// </summary>
        public bool GiveSaveDataFeedback(bool result)
        {
            if (SaveDataRequestCallbackAction != null)
            {
                // The buffer is only freed when a callback is pending. Without one it stays
                // allocated until FreeHGlobalPtr or Reset.
                if (ptr_SaveData != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptr_SaveData);
                    ptr_SaveData = IntPtr.Zero;
                }
                // Parameter carries WindowWaitingForClose, so the receiver knows whether the user
                // asked to close after saving.
                SaveDataRequestCallbackAction.Execute(new ADRiNotificationMessageResult { Success = result, Parameter = WindowWaitingForClose });
            }
            else
            {
                _logger?.Info($"{LogPrefix} - FillADRiDatas - Aucun Callback en attente => Fin");
                // No one is waiting for the result, so the close decided by SaveDataAndQuitCommand
                // is carried out here directly.
                if (WindowWaitingForClose)
                {
                    Messenger.Default.Send(new NotificationMessage(CLOSE_CARTEVITALEWINDOW));
                }
            }

            RaisePropertyChanged(() => CanSave);
            // Every path returns false. Callers learn the outcome only through the callback or the
            // close message.
            return false;
        }

        /// <summary>
        /// Frees whichever request buffers are still allocated and zeroes their pointers, so
        /// calling it again or after an answer method does no double free. Reset relies on it.
        /// </summary>
        public bool FreeHGlobalPtr()
        {
            try
            {
                // libération de la mémoire ADRi
                if (ptr_ADRi != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptr_ADRi);
                    ptr_ADRi = IntPtr.Zero;
                }

                // libération de la mémoire Envoi des données à Cyvelix
                if (ptr_SaveData != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptr_SaveData);
                    ptr_SaveData = IntPtr.Zero;
                }
            }
            catch (Exception ex)
            {
                _logger?.Error($"{LogPrefix} - FreeHGlobalPtr", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Entry used to compare one stored patient record with ADRi data, without card data. It
        /// fills a single JustCompare comparer and selects it.
        /// </summary>
        public bool InitCompareBaseADRi(IntPtr ptrBaseData, IntPtr ptrADRiData)
        {
            // Zero pointers are rejected before Reset, so the data already shown stays untouched.
            if (ptrBaseData == IntPtr.Zero || ptrADRiData == IntPtr.Zero)
            {
                return false;
            }

            _logger?.Info($"**********************************************************************");
            _logger?.Info($"{LogPrefix} - InitCompareBaseADRi => Start");
            _logger?.Info($"**********************************************************************");
            try
            {
                // Reset sets ComparerMode back to Normal, so the JustCompare mode has to be set
                // after it.
                Reset();

                ComparerMode = WindowCompareMode.JustCompare;
                _logger?.Info($"**** {LogPrefix} - InitCompareBaseADRi - Tentative de conversion des données d'entrée (BasePatient)");
                // Both pointers are read with the same native layout, because the stored record
                // and the ADRi answer share caldelixClientCarteAdri.
                var caldelixStruct1 = Marshal.PtrToStructure<caldelixClientCarteAdri>(ptrBaseData);
                _logger?.Info($"**** {LogPrefix} - InitCompareBaseADRi - Tentative de conversion des données d'entrée (ADRi)");
                var caldelixStruct2 = Marshal.PtrToStructure<caldelixClientCarteAdri>(ptrADRiData);

                ClientCarteAdri boutique1 = CaldelixHelper.ConversionCaldelixToNet<caldelixClientCarteAdri, ClientCarteAdri>(caldelixStruct1);
                ClientCarteAdri boutique2 = CaldelixHelper.ConversionCaldelixToNet<caldelixClientCarteAdri, ClientCarteAdri>(caldelixStruct2);

                // Both records need a client part, a second client part with civil status and a
                // non-blank patient name. If either fails, the list stays empty but the method
                // still returns true.
                if (boutique1 != null && boutique1.Client != null && boutique1.Client2 != null && boutique1.Client2.EtatCivilPatient != null && !string.IsNullOrWhiteSpace(boutique1.Client2.EtatCivilPatient.Nom) &&
                    boutique2 != null && boutique2.Client != null && boutique2.Client2 != null && boutique2.Client2.EtatCivilPatient != null && !string.IsNullOrWhiteSpace(boutique2.Client2.EtatCivilPatient.Nom))
                {
                    _logger?.Info($"**** {LogPrefix} - InitCompareBaseADRi - données valides..." + boutique1.Client2.EtatCivilPatient.Nom + " " + boutique1.Client2.EtatCivilPatient.Prenom);

                    var data = new DataComparerViewModel(_logger, _sessionDMPService, _patientService, _carteVitaleService
                        , _dossierConflictSynchronisationService, _famillePayeurService, _windowInteropHelperService
                        , _webApiShunterService, ADRiMode.Manuel
                        , comparerMode: WindowCompareMode.JustCompare);

                    // The patient record and the ADRi data are loaded into separate slots of the
                    // same comparer. The calls are not awaited.
                    data.SetDataAsync(boutique1, DataSelectionSource.BasePatient);
                    data.SetDataAsync(boutique2, DataSelectionSource.ADRi);
                    data.IsSelected = true;
                    InfosBeneficiaires.Add(data);

                    // Selecting index 0 also asks Cyvelix to open this dossier.
                    SelectedComparerIndex = 0;
                    // The API check targets this dossier's id rather than the first patient, and
                    // the result arrives later through ApiIsOk and the API_STATE broadcast.
                    TestApiStateAsync(data.DossierPatient.IDDossier);
                }

                _logger?.Info($"**** {LogPrefix} - InitCompareBaseADRi - Lecture des données réussies.");
            }
            catch (Exception ex)
            {
                _logger?.Error($"**** {LogPrefix} - InitCompareBaseADRi - Erreur sur la conversion des structures.", ex);
                return false;
            }

            _logger?.Info($"**********************************************************************");
            _logger?.Info($"**** {LogPrefix} - InitCompareBaseADRi => OK");
            _logger?.Info($"**********************************************************************");

            return true;
        }

        /// <summary>
        /// Treats a successful patient lookup as proof that the API and its database respond.
        /// Either way it stores the result in ApiIsOk, broadcasts it as API_STATE and returns it.
        /// </summary>
        public async Task<bool> TestApiStateAsync(int? DossierID = null)
        {
            try
            {
                _logger?.Info($"{LogPrefix} - TestApiStateAsync : Appel à _patientService.GetAsync");

                PatientV3 patient = null;
                // With an id, that dossier must exist for the API to count as available. Without
                // one, any first patient is enough.
                if (DossierID.HasValue)
                {
                    patient = await _patientService.GetAsync(DossierID.Value);
                }
                else
                {
                    patient = await _patientService.GetFirstAsync();
                }
                // A null patient counts as failure even without an exception, so with an unknown
                // id ApiIsOk is false.
                ApiIsOk = patient != null;
            }
            catch (Exception ex)
            {
                _logger?.Error($"{LogPrefix} - TestApiStateAsync", ex);
                ApiIsOk = false;
            }
            // Sent with this instance as Sender, so its own API_STATE handler ignores it and other
            // listeners update.
            var bmsg = new BooleanNotificationMessage(this, API_STATE) { Value = ApiIsOk };

            Messenger.Default.Send(bmsg);
            _logger?.Info($"{LogPrefix} - TestApiStateAsync => ApiIsOk : {ApiIsOk}");
            return ApiIsOk;
        }

        /// <returns>true if success</returns>
        public bool InitData(IntPtr ptrCVDatas, ADRiMode mode)
        {
            // A zero pointer returns false before Reset, so an invalid call does not wipe the
            // current window.
            if (ptrCVDatas == IntPtr.Zero)
            {
                return false;
            }

            _logger?.Info($"**********************************************************************");
            _logger?.Info($"{LogPrefix} - InitData => Start");
            _logger?.Info($"**********************************************************************");

            // Ranks are given only to clients that pass the validity check. Three valid entries
            // get 1, 2 and 3, and skipped entries use up no number.
            int rangClient = 1;

            // Mode is set before Reset, which does not touch it, so the new mode survives the
            // reset.
            Mode = mode;

            try
            {
                // Reset also creates the cancellation token source that the DMP lookups further
                // down receive.
                Reset();

                _logger?.Info($"**** {LogPrefix} - InitData - Tentative de conversion des données d'entrée.");
                // A null clients array skips all comparer and DMP work. The API test still runs
                // and the method still returns true.
                var caldelixStruct = Marshal.PtrToStructure<caldelixClientCarteStruct>(ptrCVDatas);
                if (caldelixStruct.clients != null)
                {
                    _logger?.Info($"**** {LogPrefix} - InitData - caldelixStruct.clients contient {caldelixStruct.clients.Count()} élément(s).");
                    _logger?.Info($"**** {LogPrefix} - InitData - Vérif du contenu des données...");
                    // Counts entries whose patient name field does not start with a zero
                    // character. Exactly one such entry makes that beneficiary the payer further
                    // down.
                    var nbClientsValides = caldelixStruct.clients.Count(x => x.Client2.etCiv.nom[0] != 0);

                    // Only the first four characters of the PIN field are used. Substring throws
                    // if the field is shorter, and the catch below then returns false.
                    string pinCode = new string(caldelixStruct.pin).Substring(0, 4);
                    int praticien = caldelixStruct.cab;
                    // Any value above zero in DMP_DEMO_MODE turns demo mode on. A missing value
                    // reads as 0.
                    int? demoInt = (int?)Microsoft.Win32.Registry.LocalMachine.OpenSubKey(CalbeVo.Juliew.Registries.KRoot)
                           .GetValue("DMP_DEMO_MODE", 0);
                    bool demoMode = demoInt.HasValue && demoInt.Value > 0;

                    // Any previous DMP session is released first. A release failure is only logged
                    // as a warning and creation is still attempted. The result is a task of a
                    // task, which is why it is awaited twice later.
                    var taskCreateDMPSession = _sessionDMPService.Release()
                              .ContinueWith(async tRelease =>
                              {
                                  if (tRelease.Exception != null)
                                  {
                                      _logger.Warning($"**** {LogPrefix} - InitData - Close existing session failed (session probably already down)", tRelease.Exception);
                                  }
                                  var sessionDMP = await _sessionDMPService.Create(pinCode, praticien);
                                  return sessionDMP;
                              });

                    // Remembers the last entry whose quality code parses as 0. Later entries in
                    // the array borrow its identity and address where their own are blank.
                    AssureData assure = null;
                    foreach (var item in caldelixStruct.clients)
                    {
                        var data = CaldelixHelper.ConversionCaldelixToNet<caldelixClientCarteAdri, ClientCarteAdri>(item);
                        // Valid entries need a client part, a second client part with civil status
                        // and a non-blank patient name. Anything else produces no comparer.
                        if (data != null && data.Client != null && data.Client2 != null && data.Client2.EtatCivilPatient != null && !string.IsNullOrWhiteSpace(data.Client2.EtatCivilPatient.Nom))
                        {
                            _logger?.Info("CV - CarteVitaleViewModel - InitData - données valides..." + data.Client2.EtatCivilPatient.Nom + " " + data.Client2.EtatCivilPatient.Prenom);
                            var dataView = new DataComparerViewModel(_logger, _sessionDMPService, _patientService, _carteVitaleService
                                , _dossierConflictSynchronisationService, _famillePayeurService, _windowInteropHelperService
                                , _webApiShunterService, mode
                                , comparerMode: WindowCompareMode.Normal
                                , index: rangClient++
                                , pratIndex: praticien
                                , pin: pinCode);
                            // The comparer is added before its data is completed below.
                            // SetDataAsync later receives the finished object.
                            InfosBeneficiaires.Add(dataView);

                            // A quality code that parses as 0 marks this entry as the insured
                            // person. A blank or non-numeric code goes to the else branch.
                            if (int.TryParse(data.Client2.BeneficiaireSV?.CodeQualite, out int codeQualite) && codeQualite == 0)
                            {
                                assure = (AssureData)data;
                            }
                            else
                            {
                                // Filling only happens for entries that come after the insured in
                                // the array. Entries before it keep blank fields, and each gets
                                // null as its Assure.
                                if (assure != null)
                                {
                                    if (string.IsNullOrWhiteSpace(data.Client2.EtatCivilAssure.Civilite))
                                    {
                                        data.Client2.EtatCivilAssure.Civilite = assure.Civ;
                                    }
                                    if (string.IsNullOrWhiteSpace(data.Client2.EtatCivilAssure.Nom))
                                    {
                                        data.Client2.EtatCivilAssure.Nom = assure.BirthName;
                                    }
                                    if (string.IsNullOrWhiteSpace(data.Client2.EtatCivilAssure.Prenom))
                                    {
                                        data.Client2.EtatCivilAssure.Prenom = assure.FirstName;
                                    }
                                    if (string.IsNullOrWhiteSpace(data.Client.Adresse1))
                                    {
                                        data.Client.Adresse1 = assure.Adress;
                                    }
                                    if (string.IsNullOrWhiteSpace(data.Client.Adresse2))
                                    {
                                        data.Client.Adresse2 = assure.AdressComplement;
                                    }
                                }
                            }

                            // The insured entry gets itself as Assure, and later entries get the
                            // insured found before them.
                            data.Assure = assure;

                            DataClientViewModel c = data;
                            // With a single valid beneficiary on the card, that person is marked
                            // as payer without asking.
                            if (nbClientsValides == 1)
                                c.EstPayeur = true;

                            // The view model conversion happens before SetDataAsync, and the call
                            // is not awaited.
                            dataView.SetDataAsync(c, DataSelectionSource.CarteVitale);
                        }
                    }

                    // Verification DMP
                    taskCreateDMPSession.ContinueWith(async tCreate =>
                    {
                        // The DMP status is set to waiting before any check, so the window shows
                        // progress even when the session later fails.
                        Messenger.Default.Send(new DMPStatusChangeMessage((string)null, DMPState.WaitingForResult));
                        try
                        {
                            // A failure can sit on the outer continuation or on the inner creation
                            // task, so both are checked. Awaiting the inner task rethrows its
                            // exception into the catch below.
                            if (tCreate.Exception != null || (await tCreate).Exception != null)
                            {
                                _logger.Error($"**** {LogPrefix} - InitData - Unable to create DMP connector!", tCreate.Exception);
                                Messenger.Default.Send(new DMPStatusChangeMessage((string)null, DMPState.Error));
                                return;
                            }
                            // Only a non-null result whose Value is true counts as a working
                            // session. Any other result sends the Error status.
                            var resultIC = (await tCreate).Result;
                            if (resultIC != null && resultIC.Value == true)
                            {
                                // Reset unsubscribes this handler, so it is attached at most once
                                // per successful reading.
                                _sessionDMPService.StatusChanged += _sessionDMPService_StatusChanged;

                                foreach (DataComparerViewModel comp in InfosBeneficiaires)
                                {
                                    // Comparers are processed one after another. Unless demo mode
                                    // is on, cards whose TypeCarte is "T" or "D" are not looked up
                                    // and only an Error status is sent.
                                    if (demoMode || (comp.CarteVitale.BaseCarte.Client2.TypeCarte != "T" && comp.CarteVitale.BaseCarte.Client2.TypeCarte != "D"))
                                    {
                                        // The shared token lets a later Reset or a card status
                                        // change cancel lookups that are still running.
                                        await comp.TryFindDMP(_tokenCancelDMPrefresh);
                                    }
                                    else
                                    {
                                        Messenger.Default.Send(new DMPStatusChangeMessage((string)null, DMPState.Error));
                                    }
                                }
                            }
                            else
                            {
                                Messenger.Default.Send(new DMPStatusChangeMessage((string)null, DMPState.Error));
                            }
                        }
                        catch (Exception ex)
                        {
                            Messenger.Default.Send(new DMPStatusChangeMessage((string)null, DMPState.Error));
                            _logger.Error($"**** {LogPrefix} - InitData - Unable to create DMP connector!", ex);
                        }
                    });
                }

                // Not awaited and run without a dossier id, so only the first patient is fetched.
                // The result arrives through ApiIsOk and the broadcast.
                TestApiStateAsync();

                _logger?.Info($"**** {LogPrefix} - InitData - Lecture des données réussies. {InfosBeneficiaires.Count} dossier(s) lu(s) sur la carte vitale.");

                // Only in manual mode is the first comparer selected, which also opens its file in
                // Cyvelix. The other modes leave the selection at -1.
                if (mode == ADRiMode.Manuel)
                    SelectedComparerIndex = 0;
            }
            catch (Exception ex)
            {
                _logger?.Error($"**** {LogPrefix} - InitData - Erreur sur la conversion des structures client.", ex);
                return false;
            }

            _logger?.Info($"**********************************************************************");
            _logger?.Info($"**** {LogPrefix} - InitData => OK");
            _logger?.Info($"**********************************************************************");

            return true;
        }

        /// <summary>
        /// Reacts only to non-Valid CPS card states. It cancels running DMP lookups, reports an
        /// Error status and tells the user what happened with the card.
        /// </summary>
        private void _sessionDMPService_StatusChanged(object sender, WatcherCpsStateResultIC e)
        {
            StringBuilder msg = new StringBuilder();

            // A status with no case below still cancels and reports, but the dialog then shows an
            // empty text.
            if (e.CardStatusCode != CPSCardStatus.Valid)
            {
                switch (e.CardStatusCode)
                {
                    case CPSCardStatus.NoCard:
                        msg.AppendLine("La carte CPS a été retirée du lecteur.");
                        msg.AppendLine("Veuillez insérer à nouveau la carte CPS avant de refaire une lecture.");
                        break;
                    case CPSCardStatus.Changed:
                        msg.AppendLine("Un changement a été constaté sur la CPS ou le lecteur la contenant.");
                        msg.AppendLine("Une nouvelle lecture serait souhaitable.");
                        break;
                    case CPSCardStatus.Locked:
                        msg.AppendLine("La carte CPS est bloquée.");
                        msg.AppendLine("Veuillez la débloquer avant de réessayer.");
                        break;
                    case CPSCardStatus.Unknow:
                        msg.AppendLine("Le lecteur contient une carte de type inconnue.");
                        msg.AppendLine("Veuillez insérer une carte CPS avant de refaire une lecture.");
                        break;
                    case CPSCardStatus.Expired:
                        msg.AppendLine("Le lecteur contient une carte périmée.");
                        msg.AppendLine("Veuillez insérer une carte CPS à jour.");
                        break;
                    case CPSCardStatus.Error:
                        msg.AppendLine("Une erreur inconnue sur la carte CPS est survenue");
                        msg.AppendLine("Veuillez insérer à nouveau la carte CPS et refaire une lecture.");
                        break;
                    default:
                        break;
                }

                // The token exists at this point because the handler is only attached in InitData
                // after Reset has created it.
                _tokenCancelDMPrefresh.Cancel();
                Messenger.Default.Send(new DMPStatusChangeMessage((string)null, DMPState.Error));
                // The status event can arrive off the UI thread, so the dialog is run through the
                // dispatcher, directly when already on the UI thread.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // The card reading window becomes the dialog owner when its handle is known.
                    // IntPtr.Zero is used when the service is missing or returns no handle.
                    MessageControlManager.ShowJDialog(_windowInteropHelperService?.GetWindowHandle(WindowName.CarteVitaleWindow) ?? IntPtr.Zero, "Attention requise", msg.ToString()
                                           , MsgType.Warning, new MsgResponse[] { MsgResponse.OK }, MsgResponse.OK);
                    // don't show again
                    Messenger.Default.Send(new NotificationMessage(MSG_NONE));
                });
            }
        }

        #endregion

        #region ctrl

        /// <summary>
        /// Returns the window to its empty state before a new reading or when it closes. Steps that
        /// depend on the others are ordered so that cancellation and unsubscription happen before
        /// the comparers are disposed.
        /// </summary>
        public void Reset()
        {
            // Cancels lookups from the previous reading and creates a fresh source for the next
            // one.
            _tokenCancelDMPrefresh?.Cancel();
            _tokenCancelDMPrefresh = new CancellationTokenSource();
            // Removing the handler before release means status changes caused by releasing the
            // session show no warning dialog.
            _sessionDMPService.StatusChanged -= _sessionDMPService_StatusChanged;
            _sessionDMPService.Release();

            _logger?.Info($"CV - CarteVitaleViewModel - Reset...");
            ComparerMode = WindowCompareMode.Normal;

            if (InfosBeneficiaires != null)
            {
                // The items are copied to a list first, so disposing them does not interfere with
                // enumerating the collection that is cleared next.
                InfosBeneficiaires.ToList().ForEach(comp => comp.Dispose());
                InfosBeneficiaires.Clear();
            }

            // Buffers of requests that never got an answer are freed here. A late answer then
            // finds zero pointers and does not free them again.
            FreeHGlobalPtr();
            // Zero means "nothing loaded", so the next selection always sends the patient file to
            // Cyvelix again.
            LastLoadedId = 0;
            // Setting -1 clears IsBeneficiaireSelected without trying to load a file in Cyvelix.
            SelectedComparerIndex = -1;
            WindowWaitingForClose = false;
            WindowSavingPatient = false;
            // Pending requesters are dropped without being answered, including a queued ADRi
            // request.
            SaveDataRequestCallbackAction = null;
            ADRiRequestCallbackAction = null;
            ADRiWaitingRequest = null;
            RaisePropertyChanged(() => CanSave);
            MessageType = CarteVitaleMessageWindow.NONE;
            // Lets the other view models of the window clear their own state as well.
            Messenger.Default.Send(new NotificationMessage(MvvmMessengerHelper.RESET_CARTEVITALEWINDOW));
            _logger?.Info($"CV - CarteVitaleViewModel - Reset => OK.");
        }

        #endregion ctrl

        #region Commands Loading

        /// <summary>
        /// Id of the last dossier Cyvelix was asked to show.
        /// </summary>
        private int LastLoadedId { get; set; }

        /// <summary>
        /// Chargement du dossier patient dans Cyvelix.
        /// </summary>
        private async Task LoadPatientFolderInCyvelixAsync(int? ComparerId = null)
        {
            // Stays null when no comparer matches or the matched comparer has no patient file.
            // Nothing is sent then, and only a log line is written.
            int? dossierId = null;
            // Si on demande le chargement d'une fiche patient par l'intermédiaire de son comparer, dans ce cas, on aura besoin de charger la fiche patient concernée
            // sinon par défaut on charge la fiche patient s'affichant actuellement
            if (ComparerId.HasValue)
            {
                // Matches on each comparer's ComparerIndex, not on its position in the list, so
                // the argument must be a comparer index as shown in the view.
                var loadedDossierInfos = InfosBeneficiaires.FirstOrDefault(b => b.ComparerIndex == ComparerId.Value);
                if (loadedDossierInfos != null)
                    dossierId = loadedDossierInfos.DossierPatient?.IDDossier;
            }
            else
            {
                dossierId = SelectedComparer?.DossierPatient?.IDDossier;
            }

            // Example: selecting a comparer whose dossier is 12345 while 98765 was last shown
            // sends 12345 and stores it. Selecting it again sends nothing.
            if (dossierId != null)
            {
                // LastLoadedId is only updated after a successful call, so a failed load is
                // retried on the next selection.
                if (LastLoadedId != dossierId)
                {
                    // Si dossierId correspond au dossier déjà chargé on ne fait rien 
                    // pour éviter de lancer les procédures de vérif de droit AMC ou AMO
                    try
                    {
                        _logger?.Info($"{LogPrefix} - LoadPatientFolderInCyvelixAsync - Chargement du dossier {dossierId.Value} dans Cyvelix.");
                        // The file id is cast to uint before it is sent to Cyvelix together with
                        // this machine's id.
                        await _cyvelixHubClient.ShowPatientFolderAsync((uint)dossierId.Value, MachineId);
                        LastLoadedId = dossierId.Value;
                    }
                    catch (Exception ex)
                    {
                        _logger?.Error($"{LogPrefix} - LoadPatientFolderInCyvelixAsync - Une erreur s'est produite lors de la demande de chargement de la fiche du patient {dossierId.Value}", ex);
                    }
                }
            }
            else
                _logger?.Info($"{LogPrefix} - LoadPatientFolderInCyvelixAsync - Impossible de charger la fiche patient dans Cyvelix");
        }
        #endregion Commands Loading
        #region RelayCommands
        /// <summary>
        /// Time of the last accepted click for each save command. MinValue lets the first click
        /// always pass.
        /// </summary>
        private DateTime SaveDataCommand_LastCall = DateTime.MinValue;
        private DateTime SaveDataAndQuitCommand_LastCall = DateTime.MinValue;

        private RelayCommand _SaveDataCommand;
        public RelayCommand SaveDataCommand
        {
            get
            {
                // The command is created on first access and reused. It only broadcasts
                // SAVE_SELECTEDDATA, and the comparers send the actual SEND_DATA request.
                return _SaveDataCommand ?? (_SaveDataCommand = new RelayCommand(() =>
                {
                    // Clicks less than two seconds after the last accepted one are ignored. A
                    // click 1.5 s later is dropped, while one 2.1 s later passes and restarts the
                    // timer.
                    if ((DateTime.Now - SaveDataCommand_LastCall).TotalSeconds < 2)
                        return;
                    SaveDataCommand_LastCall = DateTime.Now;
                    _logger?.Info($"CarteVitaleViewModel - SaveDataCommand => Envoi d'un message {MvvmMessengerHelper.SAVE_SELECTEDDATA}");
                    // dans ce cas, on va sur l'écran des messages.
                    WindowSavingPatient = true;
                    RaisePropertyChanged(() => CanSave);
                    Messenger.Default.Send(new NotificationMessage(MvvmMessengerHelper.SAVE_SELECTEDDATA));
                }));
            }
        }

        private RelayCommand _SaveDataAndQuitCommand;
        public RelayCommand SaveDataAndQuitCommand
        {
            get
            {
                // Same as SaveDataCommand, but WindowWaitingForClose makes the end of the save
                // close the window, through the end-of-treatment message or GiveSaveDataFeedback.
                return _SaveDataAndQuitCommand ?? (_SaveDataAndQuitCommand = new RelayCommand(() =>
                {
                    // Has its own two-second timer, independent of SaveDataCommand.
                    if ((DateTime.Now - SaveDataAndQuitCommand_LastCall).TotalSeconds < 2)
                        return;
                    SaveDataAndQuitCommand_LastCall = DateTime.Now;
                    _logger?.Info($"CarteVitaleViewModel - SaveDataAndQuitCommand => Envoi d'un message {MvvmMessengerHelper.SAVE_SELECTEDDATA}");
                    // dans ce cas, on va sur l'écran des messages.
                    WindowWaitingForClose = true;
                    WindowSavingPatient = true;
                    RaisePropertyChanged(() => CanSave);
                    Messenger.Default.Send(new NotificationMessage(MvvmMessengerHelper.SAVE_SELECTEDDATA));
                }));
            }
        }

        private RelayCommand _SendRefreshADRiCommand;
        public RelayCommand SendRefreshADRiCommand
        {
            get
            {
                // Only broadcasts REFRESH_ADRI. The comparers listening for it issue the ADRi
                // requests.
                return _SendRefreshADRiCommand ?? (_SendRefreshADRiCommand = new RelayCommand(() =>
                {
                    _logger?.Info($"CarteVitaleViewModel - SaveDataCommand => Envoi d'un message {MvvmMessengerHelper.REFRESH_ADRI}");
                    Messenger.Default.Send(new NotificationMessage(MvvmMessengerHelper.REFRESH_ADRI));
                }));
            }
        }

        private RelayCommand<int> _LoadAndCloseCommand;
        public RelayCommand<int> LoadAndCloseCommand
        {
            get
            {
                // The parameter is a comparer index. The close message is sent only after the load
                // call returns, and load errors are logged inside that method, so the window still
                // closes.
                return _LoadAndCloseCommand ?? (_LoadAndCloseCommand = new RelayCommand<int>(async (ComparerID) =>
                {
                    _logger?.Info($"CarteVitaleViewModel - LoadAndCloseCommand => Chargement de la fiche dans Cyvelix et fermeture de la fenêtre");
                    await LoadPatientFolderInCyvelixAsync(ComparerID);
                    Messenger.Default.Send(new NotificationMessage(MvvmMessengerHelper.CLOSE_CARTEVITALEWINDOW));
                }));
            }
        }
        #endregion
    }
}
