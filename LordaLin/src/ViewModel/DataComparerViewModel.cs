using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using CalbeVo.Diagnostic;
using PeltaTro.CarteVitale;
using PeltaTro.CaldelixNetModel.EntitiesV3;
using PeltaTro.EntitiesV3;
using PeltaTro.Extensions;
using Cyvelix.Presentation.Controls;
using Cyvelix.Presentation.Helpers;
using Cyvelix.Presentation.Managers;
using Cyvelix.WebApi.Client.Resources;
using Cyvelix.WebApi.Client.Services;
using Cyvelix.WebApi.Client.Services.DMP;
using CommonServiceLocator;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using LordaLin.Services;
using LordaLin.ViewModel.DMP;

namespace LordaLin.ViewModel
{
    /// <summary>
    /// Several instances can share the same messenger and services, so each handler checks the
    /// sender's identity or IsSelected before acting. The class is IDisposable because the
    /// constructor registers messenger handlers and an event handler on the family-payer service,
    /// and these keep the instance referenced until Dispose removes them.
    /// </summary>
    public class DataComparerViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Declared readonly, but the full constructor appends " (index)" at its end, so every
        /// message logged after construction carries the comparer index, for example "CV -
        /// DataComparerViewModel (2)".
        /// </summary>
        private readonly string LogPrefix = "CV - DataComparerViewModel";
        /// <summary>
        /// Stays -1 until a constructor stores the index. It is stamped on every source view model
        /// in SetDataAsync and compared with the payer's ComparerIndex when saving and in
        /// SelectPayeur.
        /// </summary>
        private int _ComparerIndex = -1;

        #region Services

        private readonly ILogManager _logger;
        private readonly IPatientService _patientService;
        private readonly ICarteVitaleService _carteVitaleService;
        private readonly IDossierConflictSynchronisationService _dossierConflictSynchronisationService;
        private readonly IFamillePayeurService _famillePayeurService;
        private readonly IWindowInteropHelperService _windowInteropHelperService;
        private readonly IWebApiShunterService _webApiShunterService;

        #endregion Services

        #region Variables Locales

        private readonly IDMPSessionService _dmpSessionService;
        /// <summary>
        /// Starts at NoDossierFound. TryFindDossierPatientAsync moves it through WaitingForResult
        /// to IsOk (set by SetDataAsync when a dossier is installed), IsAmbigous or NoDossierFound.
        /// </summary>
        private DossierState _DSTate = DossierState.NoDossierFound;

        /// <summary>
        /// None here. The full constructor switches it to WaitingForAction in Normal compare mode,
        /// and CheckADRi moves it through WaitingForResponse to None or HasError.
        /// </summary>
        private ADRiMessage _ADRiMsg = ADRiMessage.None;
        /// <summary>
        /// DateTime.MinValue means no ADRi request has been sent. CheckADRi stores today's date
        /// with the time cut off when it sends one. ADRiRequested tests against MinValue, and
        /// SaveSelectedData writes this value into Client2.DateADR outside JustCompare mode.
        /// </summary>
        private DateTime ADRiRequestDate { get; set; } = DateTime.MinValue;

        private CarteVitaleViewModel.WindowCompareMode _ComparerMode = CarteVitaleViewModel.WindowCompareMode.Normal;
        private CarteVitaleViewModel.ADRiMode _ADRiMode;

        /// <summary>
        /// Constructor values, kept only to be read back through PratiCien and PIN.
        /// </summary>
        private int? _pratIndex;
        private string _pin;
        private bool _IsSelected;

        /// <summary>
        /// Candidates found by GetPatientsAsync. That method clears this instance and then replaces
        /// it with a new collection, so bindings see a PropertyChanged on DossierHomonymes.
        /// </summary>
        private ThreadSafeObservableCollection<PatientResourceViewModel> _DossierHomonymes = new ThreadSafeObservableCollection<PatientResourceViewModel>();
        private DataClientViewModel _CarteVitale;
        private DataClientViewModel _DossierPatient;
        private bool _HasHomonyms;
        private bool _ApiIsOk;

        private DataClientViewModel _DonneesADRi;
        private bool _ADRiHasMessage;
        private bool _DossierSearchWaitingForResponse;

        #region PRIVATE DMP PROPERTIES

        /// <summary>
        /// Created with the instance. TryFindDMP replaces it by writing the field directly, which
        /// raises no PropertyChanged for DMPVM. Dispose disposes it and sets the property to null.
        /// </summary>
        private DMPViewModel _dmpVm = new DMPViewModel();
        private DMPState _stateDmp = DMPState.NotDefined;

        #endregion PRIVATE DMP PROPERTIES

        #endregion Variables Locales

        #region Prioriétés Publiques

        #region DMP PUBLIC PROPERTIES

        public ILogManager Logger => _logger;

        public DMPViewModel DMPVM
        {
            get
            {
                return _dmpVm;
            }
            private set
            {
                Set(ref _dmpVm, value);
            }
        }

        /// <summary>
        /// Updated by DMPStatusChange messages that carry no INSC or carry this card's identifier.
        /// </summary>
        public DMPState DMPStatus
        {
            get
            {
                return _stateDmp;
            }
            set
            {
                Set(ref _stateDmp, value);
            }
        }

        #endregion DMP PUBLIC PROPERTIES

        /// <summary>
        /// Read by AutoADRiRequest when the comparer becomes selected; the full constructor sets it
        /// from its mode argument.
        /// </summary>
        public CarteVitaleViewModel.ADRiMode ADRiMode
        {
            get
            {
                return _ADRiMode;
            }
            set
            {
                Set(ref _ADRiMode, value);
            }
        }

        public int? PratiCien => _pratIndex;

        public string PIN => _pin;

        /// <summary>
        /// The false argument to Set turns off the MvvmLight PropertyChangedMessage broadcast;
        /// PropertyChanged itself is still raised.
        /// </summary>
        public int ComparerIndex
        {
            get
            {
                return _ComparerIndex;
            }
            set
            {
                Set(ref _ComparerIndex, value, false);
            }
        }

        /// <summary>
        /// Marks the comparer currently shown. Only the selected comparer reacts to
        /// SAVE_SELECTEDDATA and REFRESH_ADRI, and SetDataAsync sends its load-dossier notification
        /// only for it.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                // Set returns true only on an actual change. Re-selecting an already selected
                // comparer therefore sends no new ADRi request; a request goes out only when the
                // comparer becomes selected and AutoADRiRequest holds.
                if (Set(ref _IsSelected, value) && value && AutoADRiRequest)
                {
                    CheckADRi();
                }
                // Copied into each present source on every assignment, changed or not, so their
                // IsComparerSelected always follows this flag.
                if (CarteVitale != null)
                {
                    CarteVitale.IsComparerSelected = value;
                }
                if (DossierPatient != null)
                {
                    DossierPatient.IsComparerSelected = value;
                }
                if (DonneesADRi != null)
                {
                    DonneesADRi.IsComparerSelected = value;
                }
            }
        }

        public DataClientViewModel CarteVitale
        {
            get
            {
                return _CarteVitale;
            }
            set
            {
                Set(ref _CarteVitale, value);
            }
        }

        public DataClientViewModel DossierPatient
        {
            get
            {
                return _DossierPatient;
            }
            set
            {
                Set(ref _DossierPatient, value);
            }
        }

        public bool HasHomonyms
        {
            get
            {
                return _HasHomonyms;
            }
            set
            {
                Set(ref _HasHomonyms, value);
            }
        }

        public DossierState DState
        {
            get
            {
                return _DSTate;
            }
            set
            {
                Set(ref _DSTate, value);
            }
        }

        public bool ApiIsOk
        {
            get
            {
                return _ApiIsOk;
            }
            set
            {
                Set(ref _ApiIsOk, value);
            }
        }

        public ThreadSafeObservableCollection<PatientResourceViewModel> DossierHomonymes
        {
            get
            {
                return _DossierHomonymes;
            }
            set
            {
                Set(ref _DossierHomonymes, value);
            }
        }

        /// <summary>
        /// The card-to-dossier link last read or written. TryFindDossierPatientFromDBAsync sets it
        /// from stored records. SaveCarteVitaleDossierAsync reuses it, so a known link is updated
        /// with the new dossier id instead of a second record being created.
        /// </summary>
        private CarteVitaleDossier SavedDossier { get; set; }

        public DataClientViewModel DonneesADRi
        {
            get
            {
                return _DonneesADRi;
            }

            set
            {
                Set(ref _DonneesADRi, value);
            }
        }

        public bool ADRiHasMessage
        {
            get
            {
                return _ADRiHasMessage;
            }

            set
            {
                Set(ref _ADRiHasMessage, value);
            }
        }

        public ADRiMessage ADRiMsg
        {
            get
            {
                return _ADRiMsg;
            }

            set
            {
                // ADRiHasMessage is updated only when the value changes. It is true for every
                // state except None.
                if (Set(ref _ADRiMsg, value))
                {
                    ADRiHasMessage = (value != ADRiMessage.None);
                }
            }
        }

        /// <summary>
        /// True once CheckADRi has stamped a request date, and always true in JustCompare mode
        /// whatever the date.
        /// </summary>
        public bool ADRiRequested =>
            DateTime.Compare(ADRiRequestDate, DateTime.MinValue) != 0 || (ComparerMode == CarteVitaleViewModel.WindowCompareMode.JustCompare);

        public bool DossierSearchWaitingForResponse
        {
            get
            {
                return _DossierSearchWaitingForResponse;
            }

            set
            {
                Set(ref _DossierSearchWaitingForResponse, value);
            }
        }

        public CarteVitaleViewModel.WindowCompareMode ComparerMode
        {
            get
            {
                return _ComparerMode;
            }

            set
            {
                Set(ref _ComparerMode, value);
            }
        }

        #endregion Prioriétés Publiques

        /// <summary>
        /// Chains to the index-only constructor first, so ComparerIndex is set before the handlers
        /// below are registered. webApiShunterService defaults to null, but
        /// FillDossierPatientAsync, GetPatientsAsync and ForceFichePatientCommand call IsAvailable
        /// on it, so those paths need a non-null instance.
        /// </summary>
        public DataComparerViewModel(
            ILogManager logManager,
            IDMPSessionService dmpSessionServ,
            IPatientService patientService,
            ICarteVitaleService carteVitaleService,
            IDossierConflictSynchronisationService dossierConflictSynchronisationService,
            IFamillePayeurService famillePayeurService,
            IWindowInteropHelperService windowInteropHelperService,
            IWebApiShunterService webApiShunterService = null,
            CarteVitaleViewModel.ADRiMode mode = CarteVitaleViewModel.ADRiMode.Manuel,
            CarteVitaleViewModel.WindowCompareMode comparerMode = CarteVitaleViewModel.WindowCompareMode.Normal,
            int index = -1,
            int? pratIndex = null,
            string pin = null
        ) : this(index)
        {
            _pratIndex = pratIndex;
            _pin = pin;

            _logger = logManager;

            _dmpSessionService = dmpSessionServ;
           
            _patientService = patientService;
            _carteVitaleService = carteVitaleService;
            _dossierConflictSynchronisationService = dossierConflictSynchronisationService;
            _famillePayeurService = famillePayeurService;
            _webApiShunterService = webApiShunterService;
            _windowInteropHelperService = windowInteropHelperService;

            ADRiMode = mode;
            ComparerMode = comparerMode;

            // The messenger is shared by all comparers. This handler therefore acts only when
            // CheckMessageIdentity confirms that the sender is one of this comparer's own three
            // source view models.
            MessengerInstance.Register<DataSelectionNotificationMessage>(this, x =>
            {
                if (x.Notification == MvvmMessengerHelper.DATASELECTION && CheckMessageIdentity(x))
                {
                    _logger?.Info(LogPrefix + " => Réception d'un message DATASELECTION. Propagation de la sélection");
                    // For each real source, the one that sent the message becomes the recorded
                    // choice for that category, and every other present source has the same
                    // category unchecked. Example: the ADRi view model checks Adresse, so
                    // ChoixCoordonnees becomes ADRi while CarteVitale and DossierPatient get
                    // IsSelectedAdresse cleared.
                    foreach (DataSelectionSource source in Enum.GetValues(typeof(DataSelectionSource)))
                    {
                        if (source != DataSelectionSource.Aucune)
                        {
                            if (source != x.Source)
                            {
                                // Maps the enum value to this comparer's view model. A source with
                                // no loaded data yields null and is skipped.
                                DataClientViewModel data = (source == DataSelectionSource.ADRi) ? DonneesADRi : ((source == DataSelectionSource.BasePatient) ? DossierPatient : ((source == DataSelectionSource.CarteVitale) ? CarteVitale : null));
                                if (data != null)
                                {
                                    // The checkbox lock is lifted only around the change and then
                                    // set to true, whatever it was before.
                                    data.CheckBoxLocked = false;
                                    switch (x.DataType)
                                    {
                                        case DataSelectionType.Identite:
                                            // Assigned only when currently true, so no change is
                                            // raised for sources that were already unchecked.
                                            if (data.IsSelectedIdentite)
                                            {
                                                data.IsSelectedIdentite = false;
                                            }
                                            break;
                                        case DataSelectionType.Adresse:
                                            if (data.IsSelectedAdresse)
                                            {
                                                data.IsSelectedAdresse = false;
                                            }
                                            break;
                                        case DataSelectionType.AMO:
                                            if (data.IsSelectedAMO)
                                            {
                                                data.IsSelectedAMO = false;
                                            }
                                            break;
                                        case DataSelectionType.AMC:
                                            if (data.IsSelectedAMC)
                                            {
                                                data.IsSelectedAMC = false;
                                            }
                                            break;
                                    }
                                    data.CheckBoxLocked = true;
                                }
                            }
                            else
                            {
                                switch (x.DataType)
                                {
                                    case DataSelectionType.Identite:
                                        ChoixIdentite = source;
                                        break;
                                    case DataSelectionType.Adresse:
                                        ChoixCoordonnees = source;
                                        break;
                                    case DataSelectionType.AMO:
                                        ChoixAMO = source;
                                        break;
                                    case DataSelectionType.AMC:
                                        ChoixAMC = source;
                                        break;
                                }
                                // Remembers which category the user touched last.
                                // CheckAMCSourceSelectionFromAMO uses it to decide whether AMC
                                // follows AMO or AMO follows AMC.
                                LastChange = x.DataType;
                            }
                        }
                    }
                    // Runs after the choices are recorded, so the AMO/AMC alignment sees the new
                    // source; listeners are then told that the selection changed.
                    CheckAMCSourceSelectionFromAMO();
                    MessengerInstance.Send(new NotificationMessage(this, MvvmMessengerHelper.DATASELECTIONCHANGED));
                }
            });

            MessengerInstance.Register<DMPStatusChangeMessage>(this, x =>
            {
                // A message with no INSC applies to every comparer; otherwise only the comparer
                // whose card carries the same identifier takes the new DMP status. Without card
                // data the right side is null, so only untargeted messages are taken.
                if ((x.INSC == null || x.INSC == CarteVitale?.BaseCarte.ISNC))
                {
                    _logger?.Info(LogPrefix + " => Réception d'un message DMPStatusChange.");

                    DMPStatus = x.Value;
                }
            });

            MessengerInstance.Register<NotificationMessage>(this, x =>
            {
                // Save and ADRi refresh are broadcasts, and the IsSelected test makes only the
                // comparer on screen act on them. CheckAndSaveData(false) saves onto the loaded
                // dossier when there is one.
                if (x.Notification == MvvmMessengerHelper.SAVE_SELECTEDDATA && IsSelected)
                {
                    _logger?.Info(LogPrefix + " => Réception d'un message SAVE_SELECTEDDATA. Début de la création des données.");
                    CheckAndSaveData(false);
                }
                else if (x.Notification == MvvmMessengerHelper.REFRESH_ADRI && IsSelected)
                {
                    _logger?.Info(LogPrefix + " => Réception et traitement d'un message REFRESH_ADRI");
                    CheckADRi(true);
                }
            });
            MessengerInstance.Register<BooleanNotificationMessage>(this, x =>
            {
                // The Sender test ignores the API_STATE message that this comparer sends itself
                // from TryFindDossierPatientAsync.
                if (x.Notification == MvvmMessengerHelper.API_STATE && x.Sender != this)
                {
                    _logger?.Info($"{LogPrefix} => Réception et traitement d'un message API_STATE. state = {x.Value}");
                    ApiIsOk = x.Value;
                }
            });

            // Removed again in Dispose; until then the service holds a reference to this instance.
            _famillePayeurService.OnPayeurSelectionChanged += SelectPayeur;

            // Only Normal mode starts in WaitingForAction. Other modes keep None, so
            // ADRiHasMessage stays false until a request is made.
            if (comparerMode == CarteVitaleViewModel.WindowCompareMode.Normal)
            {
                ADRiMsg = ADRiMessage.WaitingForAction;
            }

            LogPrefix += $" ({index})";
        }

        /// <summary>
        /// Undoes the constructor's registrations and disposes the three source view models and the
        /// DMP view model. Any exception is logged and not rethrown, so the steps after a failing
        /// one are skipped. Setting the properties to null raises PropertyChanged for each.
        /// </summary>
        public void Dispose()
        {
            _logger?.Info(LogPrefix + " - **** Dispose => Start...");

            try
            {
                MessengerInstance.Unregister<DataSelectionNotificationMessage>(this);
                MessengerInstance.Unregister<NotificationMessage>(this);
                MessengerInstance.Unregister<BooleanNotificationMessage>(this);
                MessengerInstance.Unregister<DMPStatusChangeMessage>(this);

                _famillePayeurService.OnPayeurSelectionChanged -= SelectPayeur;

                // Clears the current homonym collection in place, so bound views see it empty.
                DossierHomonymes.Clear();

                if (DossierPatient != null)
                {
                    DossierPatient.Dispose();
                    DossierPatient = null;
                }

                if (CarteVitale != null)
                {
                    CarteVitale.Dispose();
                    CarteVitale = null;
                }

                if (DonneesADRi != null)
                {
                    DonneesADRi.Dispose();
                    DonneesADRi = null;
                }

                if(DMPVM!=null)
                    DMPVM.Dispose();

                DMPVM = null;

                _logger?.Info(LogPrefix + " - **** Dispose => Ok");
            }
            catch (Exception p_ex)
            {
                _logger?.Error(LogPrefix + " - **** Dispose", p_ex);
            }
        }

        #region ADRi Member

        /// <summary>
        /// Sets only the index. The services and messenger handlers are set up by the full
        /// constructor, which calls this one first; an instance built with this constructor alone
        /// has none of them.
        /// </summary>
        public DataComparerViewModel(int index)
        {
            ComparerIndex = index;
        }

        #endregion ADRi Member

        #region Partie Commandes

        /// <summary>
        /// Entry point of a save. It checks that the web API is reachable, lets the user pick among
        /// homonyms, asks for confirmation when match levels are low, and then calls
        /// SaveSelectedData. IsNew requests a new dossier, retry allows one API test before giving
        /// up, and forceSave skips the API test. Every refusal on the synchronous path sends
        /// SAVE_SELECTEDDATA_ABORTED.
        /// </summary>
        private void CheckAndSaveData(bool IsNew = false, bool retry = true, bool forceSave = false)
        {
            // Applies when the API is not known to work. The first call (retry true) asks for a
            // TEST_APISTATE check and resumes in its callback; a successful test re-enters with
            // retry false and forceSave true, so this block is skipped. A failed test, or a call
            // with retry false, aborts.
            if (!ApiIsOk && !forceSave)
            {
                if (retry)
                {
                    _logger?.Error(LogPrefix + " - CheckAndSaveData => CyvelixWebApi ne semble pas répondre. => Nouvelle tentative.");
                    // The id sent with the test is 1 for a new file or when no file is loaded, and
                    // the current file's id otherwise.
                    MessengerInstance.Send(new NotificationMessageAction<bool>(this, (IsNew || DossierPatient == null) ? 1 : DossierPatient.IDDossier, MvvmMessengerHelper.TEST_APISTATE, (res) =>
                    {
                        if (res)
                        {
                            CheckAndSaveData(IsNew, false, true);
                        }
                        else
                        {
                            _logger?.Error(LogPrefix + " - CheckAndSaveData => Impossible de sauvegarder les données. CyvelixWebApi ne répond pas (deuxième essai), une fiche doublon risque d'être créée. => Traitement interrompu.");
                            MessengerInstance.Send(new NotificationMessage(MvvmMessengerHelper.SAVE_SELECTEDDATA_ABORTED));
                        }
                    }));
                }
                else
                {
                    _logger?.Error(LogPrefix + " - CheckAndSaveData => Impossible de sauvegarder les données. CyvelixWebApi ne répond pas, une fiche doublon risque d'être créée. => Traitement interrompu.");
                    MessengerInstance.Send(new NotificationMessage(MvvmMessengerHelper.SAVE_SELECTEDDATA_ABORTED));
                }
                // Returns before the test answer arrives; the save, if any, continues only inside
                // the callback above.
                return;
            }


            // Stays true unless the low-match dialog below is declined.
            bool resp = true;
            // The homonym dialog opens when no dossier is loaded but candidates exist, or when a
            // dossier is loaded and a new one is requested. The method returns right after
            // sending. SELECTION only loads the picked dossier, and only logs if it is already the
            // loaded one. CONTINUE goes straight to the payer check and save, without the
            // low-match dialog below.
            if ((DossierPatient == null && HasHomonyms) || (DossierPatient != null && IsNew))
            {
                MessengerInstance.Send(new CarteVitaleMessageWindowAction<CarteVitaleMessageWindowDataResult>(MvvmMessengerHelper.MSG_CHOOSE_HOMONYM, async r =>
                {
                    _logger?.Info($"CALLBACK : {LogPrefix} - CheckAndSaveData => Execution du Callback après affichage de la fenêtre de choix de dossier homonyme : {r.result}");
                    switch (r.result)
                    {
                        case CarteVitaleMessageWindowResult.SELECTION:
                            if (r.Data is PatientResourceViewModel p && (DossierPatient == null || p.DossierId != DossierPatient.IDDossier))
                            {
                                await FillDossierPatientAsync(p);
                            }
                            else
                            {
                                _logger?.Error("CALLBACK : "+LogPrefix + " - CheckAndSaveData => Données non exploitables...");
                            }
                        break;
                        case CarteVitaleMessageWindowResult.CONTINUE:
                            resp = CheckPayeurMatchLevel();
                            if (resp)
                                resp = SaveSelectedData(IsNew);
                            break;
                    }
                })
                { Data1 = CarteVitale.Nom + " " + CarteVitale.Prenom + " (" + CarteVitale.DateNaissanceStr + ")", Data2 = DossierHomonymes.ToList() });
                return;
            }

            // A dossier matched below Level40 may belong to a homonym, so outside JustCompare mode
            // the user must confirm it. The dialog defaults to No, and No aborts the save.
            if (DossierPatient != null && DossierPatient.DMatchLevel < PatientMatchLevel.Level40 && ComparerMode != CarteVitaleViewModel.WindowCompareMode.JustCompare)
            {
                StringBuilder msg = new StringBuilder();
                msg.AppendLine("Le dossier sélectionné pour ce patient a un faible niveau de correspondance.");
                msg.AppendLine("Il pourrait s'agir d'un patient homonyme et présente un risque d'écrasement des données.");
                msg.AppendLine();
                msg.Append("Confirmez-vous l'utilisation de ce dossier ?");

                // The dialog is parented to the card window when its handle is known, otherwise to
                // IntPtr.Zero.
                resp = (MessageControlManager.ShowJDialog(_windowInteropHelperService?.GetWindowHandle(WindowName.CarteVitaleWindow) ?? IntPtr.Zero, "Attention requise", msg.ToString(), MsgType.Warning, new MsgResponse[] { MsgResponse.Yes, MsgResponse.No }, MsgResponse.No) == MsgResponse.Yes);
            }

            // Evaluation stops at the first failure: a declined dialog skips the payer check, and
            // a refused payer skips the save. SaveSelectedData also returns false while another
            // save is running, which sends the abort message as well.
            if (!resp || !CheckPayeurMatchLevel() || !SaveSelectedData(IsNew))
            {
                MessengerInstance.Send(new NotificationMessage(MvvmMessengerHelper.SAVE_SELECTEDDATA_ABORTED));
            }

        }

        /// <summary>
        /// Returns true without asking when the loaded dossier is itself the payer, the card holder
        /// is the insured person, or the mode is JustCompare. Otherwise it looks at the payer
        /// chosen in the family-payer service. Only a payer taken from the patient database with a
        /// match level below Level40 triggers a Yes/No dialog, whose answer is returned; no payer
        /// at all also gives true.
        /// </summary>
        private bool CheckPayeurMatchLevel()
        {
            if ((DossierPatient?.EstPayeur == true || (CarteVitale?.EstAssure == true || ComparerMode == CarteVitaleViewModel.WindowCompareMode.JustCompare)))
                return true;
            DataClientViewModel payeur = _famillePayeurService?.GetPayeurInfos();
            if (payeur != null && payeur.NomSource == DataSelectionSource.BasePatient && payeur.DMatchLevel < PatientMatchLevel.Level40)
            {
                StringBuilder msg = new StringBuilder();
                msg.AppendLine("Le dossier sélectionné en tant que payeur (" + payeur.Nom + " " + payeur.Prenom + " " + payeur.DateNaissanceStr + ") a un faible niveau de correspondance.");
                msg.AppendLine("Il pourrait s'agir d'un patient homonyme.");
                msg.AppendLine();
                msg.Append("Confirmez-vous l'utilisation de ce dossier en tant que payeur ?");

                return (MessageControlManager.ShowJDialog(_windowInteropHelperService?.GetWindowHandle(WindowName.CarteVitaleWindow) ?? IntPtr.Zero, "Attention requise", msg.ToString(), MsgType.Warning, new MsgResponse[] { MsgResponse.Yes, MsgResponse.No }, MsgResponse.No) == MsgResponse.Yes);
            }
            return true;
        }

        /// <summary>
        /// Builds the merged record and sends it for storage. The result of DeepCopy on one source
        /// is the base, and AMO, AMC, address and identity are then overlaid from the sources
        /// chosen in the Choix* properties. Family and payer data are added for a new dossier, and
        /// a SEND_DATA message carries the result. True means the message was sent, not that
        /// storage succeeded; that outcome arrives in the callback.
        /// </summary>
        private bool SaveSelectedData(bool IsNew = false)
        {
            // Saving blocks a second save until the send callback, a refusal below, or the catch,
            // clears it.
            if (Saving)
                return false;

            try
            {
                // Set inside the try so the catch can release it; every early return below also
                // resets it.
                Saving = true;
                _logger?.Info("**********************************************************************");
                _logger?.Info(LogPrefix + " - SaveSelectedData => Début création des données pour la sauvegarde vers Cyvelix...");
                _logger?.Info("**********************************************************************");

                // The base is the loaded dossier, unless none is loaded or a new dossier is asked
                // for; then it is the card. Example: IsNew false with no dossier gives
                // CarteVitale, and IsNew turns true, so the save is treated as a creation from
                // then on.
                DataSelectionSource source = (DossierPatient != null && !IsNew) ? DataSelectionSource.BasePatient : DataSelectionSource.CarteVitale;
                IsNew |= (source == DataSelectionSource.CarteVitale);

                // If no base record results, Saving is released and nothing is sent.
                ClientCarteAdri dataCarte = (source == DataSelectionSource.BasePatient) ? DossierPatient.BaseCarte.DeepCopy() : ((source == DataSelectionSource.CarteVitale) ? CarteVitale.BaseCarte.DeepCopy() : null);

                if (dataCarte == null)
                {
                    Saving = false;
                    return false;
                }


                // Both rights sources default to the base record's origin. They are overwritten
                // below when AMO or AMC comes from another source.
                dataCarte.Client2.SourceAMC = source == DataSelectionSource.CarteVitale ? ChoixCompareADRiCVBasePatient.CarteVitale : ChoixCompareADRiCVBasePatient.BasePatient;
                dataCarte.Client2.SourceAMO = source == DataSelectionSource.CarteVitale ? ChoixCompareADRiCVBasePatient.CarteVitale : ChoixCompareADRiCVBasePatient.BasePatient;

                _logger?.Info($"{LogPrefix} - SaveSelectedData => Données AMO... Source: {ChoixAMO}");

                // AMO from the card copies the card's AMO rights and keeps the base NIRCertifie
                // unless the card holds a non-blank one. AMO from ADRi copies the rights,
                // NIRCertifie (even when blank), the ADR dates and the justification nature. It
                // also sets the justification validity and reading reference date to today and
                // recomputes the current situation for today. AMO from the dossier keeps the base
                // as it is.
                switch (ChoixAMO)
                {
                    case DataSelectionSource.CarteVitale:
                        if (!string.IsNullOrWhiteSpace(CarteVitale.BaseCarte.Client2.BeneficiaireSV.NIRCertifie))
                            dataCarte.Client2.BeneficiaireSV.NIRCertifie = CarteVitale.BaseCarte.Client2.BeneficiaireSV.NIRCertifie;
                        PeltaTro.Extensions.ClientCarteAdriExtensions.CopyDroitsAMO(dataCarte, CarteVitale.BaseCarte);
                        dataCarte.Client2.SourceAMO = ChoixCompareADRiCVBasePatient.CarteVitale;
                        break;
                    case DataSelectionSource.ADRi:
                        dataCarte.Client2.BeneficiaireSV.NIRCertifie = DonneesADRi.BaseCarte.Client2.BeneficiaireSV.NIRCertifie;
                        PeltaTro.Extensions.ClientCarteAdriExtensions.CopyDroitsAMO(dataCarte, DonneesADRi.BaseCarte);
                        dataCarte.Client2.SourceAMO = ChoixCompareADRiCVBasePatient.ADRi;

                        // Date only, so every date stamped below carries midnight of the current
                        // day.
                        DateTime sysDate = DateTime.Now.Date;

                        dataCarte.Client2.DateADR = DonneesADRi.BaseCarte.Client2.DateADR;
                        dataCarte.Client2.DateADRReference = DonneesADRi.BaseCarte.Client2.DateADRReference;

                        dataCarte.Client2.BeneficiaireSV.JustificatifDroits.DateValidite = sysDate;
                        dataCarte.Client2.BeneficiaireSV.JustificatifDroits.Nature = DonneesADRi.BaseCarte.Client2.BeneficiaireSV.JustificatifDroits.Nature;


                        dataCarte.Client2.DateReferenceLecture = sysDate;
                        // If the current situation cannot be set for today, the save stops here,
                        // releasing Saving, and the caller sends the abort message.
                        if (!ClientCarteAdriExtensions.SetSituationCourante(dataCarte, sysDate))
                        {
                            Saving = false;
                            return false;
                        }
                        break;
                }

                _logger?.Info($"{LogPrefix} - SaveSelectedData => Données AMC... Source: {ChoixAMC}");

                // AMC from ADRi copies the ADRi AMC rights and also overwrites the ADR dates. It
                // takes the transmission flag from the loaded dossier's mutual record, false when
                // there is none. AMC from the card copies its rights. AMC from the dossier keeps
                // the base, only creating an empty mutual record and definition when the base has
                // none.
                switch (ChoixAMC)
                {
                    case DataSelectionSource.ADRi:
                        PeltaTro.Extensions.ClientCarteAdriExtensions.CopyDroitsAMC(dataCarte, DonneesADRi.BaseCarte);
                        bool transAMC = (DossierPatient != null && DossierPatient.BaseCarte.ClientMut != null && DossierPatient.BaseCarte.ClientMut.IsTransmissionAMC);
                        dataCarte.ClientMut.IsTransmissionAMC = transAMC;
                        dataCarte.Client2.SourceAMC = ChoixCompareADRiCVBasePatient.ADRi;
                        dataCarte.Client2.DateADR = DonneesADRi.BaseCarte.Client2.DateADR;
                        dataCarte.Client2.DateADRReference = DonneesADRi.BaseCarte.Client2.DateADRReference;
                        break;
                    case DataSelectionSource.CarteVitale:
                        PeltaTro.Extensions.ClientCarteAdriExtensions.CopyDroitsAMC(dataCarte, CarteVitale.BaseCarte);
                        dataCarte.Client2.SourceAMC = ChoixCompareADRiCVBasePatient.CarteVitale;
                        break;
                    case DataSelectionSource.BasePatient:
                        if (dataCarte.ClientMut == null)
                        {
                            dataCarte.ClientMut = new ClientMutuelleV3();
                            dataCarte.ClientMut.Mutuelle = new MutuelleDefV3();
                        }
                        break;
                }

                _logger?.Info(LogPrefix + " - SaveSelectedData => Compléments AMO...");

                // With AMO from ADRi, the AMC type is recomputed from the mutual data now in the
                // record. It is '0' by default, '1' when a mutual identification or guarantees are
                // present, else '2' when an AMC identification or EDI number is present. Example:
                // blank identification and guarantees with a non-blank EDI number gives '2'. This
                // step reads ClientMut, so the record must carry one here.
                if (ChoixAMO == DataSelectionSource.ADRi)
                {
                    dataCarte.Client2.TypeAMC = '0';
                    if (dataCarte.ClientMut.Mutuelle != null)
                    {
                        if (!string.IsNullOrWhiteSpace(dataCarte.ClientMut.Mutuelle.IdentificationMutuelle) || !string.IsNullOrWhiteSpace(dataCarte.ClientMut.Mutuelle.Garanties))
                        {
                            dataCarte.Client2.TypeAMC = '1';
                        }
                        else if (!string.IsNullOrWhiteSpace(dataCarte.ClientMut.Mutuelle.IdentifiactionAMC) || !string.IsNullOrWhiteSpace(dataCarte.CarteVitale.AMC.NumeroEDI))
                        {
                            dataCarte.Client2.TypeAMC = '2';
                        }
                    }
                }


                _logger?.Info($"{LogPrefix} - SaveSelectedData => Coordonnées... Source: {ChoixCoordonnees}");
                // All five beneficiary address lines are emptied first, so lines not filled below
                // are saved empty rather than keeping base values.
                string addr = string.Empty;
                dataCarte.Client2.BeneficiaireSV.Adresse1 = dataCarte.Client2.BeneficiaireSV.Adresse2 = dataCarte.Client2.BeneficiaireSV.Adresse3 = dataCarte.Client2.BeneficiaireSV.Adresse4 = dataCarte.Client2.BeneficiaireSV.Adresse5 = string.Empty;
                switch (ChoixCoordonnees)
                {
                    case DataSelectionSource.ADRi:
                        addr = DonneesADRi.Adresse;
                        break;
                    case DataSelectionSource.CarteVitale:
                        addr = CarteVitale.Adresse;
                        break;
                    case DataSelectionSource.BasePatient:
                        addr = DossierPatient.Adresse;
                        break;
                }
                if (!string.IsNullOrWhiteSpace(addr))
                {
                    // The chosen address text is split on CRLF. The first line holding a word that
                    // matches the pattern goes to Adresse5; the pattern is a two-character
                    // department from 01 to 98, 2A or 2B, followed by three digits. Other lines go
                    // to the slot matching their position, and at most five lines are read.
                    // Example: lines "A", "B", "12345 C" fill Adresse1, Adresse2 and Adresse5,
                    // leaving Adresse3 and Adresse4 empty.
                    string[] separator = { "\r\n" };
                    string[] lines = addr.Split(separator, StringSplitOptions.None);
                    string regex = @"^((0[1-9])|([1-8][0-9])|(9[0-8])|(2A)|(2B))[0-9]{3}$";
                    bool cpExists = false;
                    bool found;
                    int i = 0;
                    foreach (string s in lines)
                    {
                        i++;
                        found = false;
                        foreach (string w in s.Split(new char[] { ' ' }).ToList())
                        {
                            // cpExists limits the postcode rule to the first matching line; later
                            // matching lines are placed by position.
                            if (Regex.Match(w, regex).Success && !cpExists)
                            {
                                dataCarte.Client2.BeneficiaireSV.Adresse5 = s;
                                cpExists = true;
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            switch (i)
                            {
                                case 1:
                                    dataCarte.Client2.BeneficiaireSV.Adresse1 = s;
                                    break;
                                case 2:
                                    dataCarte.Client2.BeneficiaireSV.Adresse2 = s;
                                    break;
                                case 3:
                                    dataCarte.Client2.BeneficiaireSV.Adresse3 = s;
                                    break;
                                case 4:
                                    dataCarte.Client2.BeneficiaireSV.Adresse4 = s;
                                    break;
                                case 5:
                                    dataCarte.Client2.BeneficiaireSV.Adresse5 = s;
                                    break;
                                default:
                                    break;
                            }
                        }
                        // Stops after the fifth line; any further lines are dropped.
                        if (i == 5)
                            break;
                    }
                    _logger?.Info(LogPrefix + " - SaveSelectedData => Coordonnées Adresse 1 : " + dataCarte.Client2.BeneficiaireSV.Adresse1);
                    _logger?.Info(LogPrefix + " - SaveSelectedData => Coordonnées Adresse 2 : " + dataCarte.Client2.BeneficiaireSV.Adresse2);
                    _logger?.Info(LogPrefix + " - SaveSelectedData => Coordonnées Adresse 3 : " + dataCarte.Client2.BeneficiaireSV.Adresse3);
                    _logger?.Info(LogPrefix + " - SaveSelectedData => Coordonnées Adresse 4 : " + dataCarte.Client2.BeneficiaireSV.Adresse4);
                    _logger?.Info(LogPrefix + " - SaveSelectedData => Coordonnées Adresse 5 : " + dataCarte.Client2.BeneficiaireSV.Adresse5);
                }
                else
                {
                    _logger?.Info(LogPrefix + " - SaveSelectedData => Pas d'adresse à sauvegarder.");
                }

                // The structured address fields are copied only when the chosen source differs
                // from the base, because the base copy already holds its own.
                if (ChoixCoordonnees != source)
                {
                    switch (ChoixCoordonnees)
                    {
                        case DataSelectionSource.ADRi:
                            dataCarte.Client.Adresse1 = DonneesADRi.BaseCarte.Client.Adresse1;
                            dataCarte.Client.Adresse2 = DonneesADRi.BaseCarte.Client.Adresse2;
                            dataCarte.Client.CodePostal = DonneesADRi.BaseCarte.Client.CodePostal;
                            dataCarte.Client.Ville = DonneesADRi.BaseCarte.Client.Ville;
                            break;
                        case DataSelectionSource.CarteVitale:
                            dataCarte.Client.Adresse1 = CarteVitale.BaseCarte.Client.Adresse1;
                            dataCarte.Client.Adresse2 = CarteVitale.BaseCarte.Client.Adresse2;
                            dataCarte.Client.CodePostal = CarteVitale.BaseCarte.Client.CodePostal;
                            dataCarte.Client.Ville = CarteVitale.BaseCarte.Client.Ville;
                            break;
                        case DataSelectionSource.BasePatient:
                            dataCarte.Client.Adresse1 = DossierPatient.BaseCarte.Client.Adresse1;
                            dataCarte.Client.Adresse2 = DossierPatient.BaseCarte.Client.Adresse2;
                            dataCarte.Client.CodePostal = DossierPatient.BaseCarte.Client.CodePostal;
                            dataCarte.Client.Ville = DossierPatient.BaseCarte.Client.Ville;
                            break;
                    }
                }

                _logger?.Info($"{LogPrefix} - SaveSelectedData => Identite... Source: {ChoixIdentite}");

                // Name and first name are copied into both civil-status blocks only when identity
                // comes from a source other than the base. Birth date and the other identity
                // fields stay those of the base.
                if (ChoixIdentite != source)
                {
                    switch (ChoixIdentite)
                    {
                        case DataSelectionSource.ADRi:
                            dataCarte.Client.EtatCivil.Nom = DonneesADRi.Nom;
                            dataCarte.Client.EtatCivil.Prenom = DonneesADRi.Prenom;

                            dataCarte.Client2.EtatCivilPatient.Nom = DonneesADRi.Nom;
                            dataCarte.Client2.EtatCivilPatient.Prenom = DonneesADRi.Prenom;
                            break;
                        case DataSelectionSource.CarteVitale:
                            dataCarte.Client.EtatCivil.Nom = CarteVitale.Nom;
                            dataCarte.Client.EtatCivil.Prenom = CarteVitale.Prenom;

                            dataCarte.Client2.EtatCivilPatient.Nom = CarteVitale.Nom;
                            dataCarte.Client2.EtatCivilPatient.Prenom = CarteVitale.Prenom;

                            break;
                        case DataSelectionSource.BasePatient:
                            dataCarte.Client.EtatCivil.Nom = DossierPatient.Nom;
                            dataCarte.Client.EtatCivil.Prenom = DossierPatient.Prenom;

                            dataCarte.Client2.EtatCivilPatient.Nom = DossierPatient.Nom;
                            dataCarte.Client2.EtatCivilPatient.Prenom = DossierPatient.Prenom;
                            break;
                    }
                }


                _logger?.Info(LogPrefix + " - SaveSelectedData => Construction de PatientCarteDataV3 ");

                // Outside JustCompare, this overwrites any ADR date set above with the ADRi
                // request date, which is DateTime.MinValue when no request was sent. In
                // JustCompare it is today.
                dataCarte.Client2.DateADR = ComparerMode != CarteVitaleViewModel.WindowCompareMode.JustCompare ? ADRiRequestDate : DateTime.Now.Date;
                DataClientViewModel payeur = _famillePayeurService?.GetPayeurInfos();
                // This comparer provides the principal payer when the payer chosen in the
                // family-payer service carries this comparer's index.
                bool IsPrincipalSource = (payeur != null && payeur.ComparerIndex == ComparerIndex);
                if (IsNew)
                {
                    if (IsPrincipalSource)
                    {
                        List<int> famids = _famillePayeurService?.GetFamilyIds();
                        if (famids != null)
                        {
                            famids.ForEach(id => { _logger?.Info($"{LogPrefix} - SaveSelectedData => FamilleID {id}"); });
                            // At most 20 family ids are converted to uint and spread over three
                            // lists. The first five go to ListeFamillePatient1, the next five to
                            // ListeFamillePatient2 when there are more than five, and ids 11 to 20
                            // to Client2.ListeFamillePatient when there are more than ten.
                            // Example: 12 ids give lists of 5, 5 and 2.
                            List<uint> fliste = famids.Select(id => (uint)id).Take(20).ToList();
                            List<uint> fliste1 = fliste.Take(5).ToList();
                            List<uint> fliste2 = 5 < fliste.Count() ? fliste.Skip(5).Take(5).ToList() : null;
                            List<uint> fliste3 = 10 < fliste.Count() ? fliste.Skip(10).Take(10).ToList() : null;
                            dataCarte.Client.ListeFamillePatient1 = fliste1;
                            if (fliste2 != null)
                                dataCarte.Client.ListeFamillePatient2 = fliste2;
                            if (fliste3 != null)
                                dataCarte.Client2.ListeFamillePatient = fliste3;
                            // ListeFamilleSecu receives the whole list of up to 20 ids with a 0
                            // inserted first, so 12 ids give 13 entries. The split lists above
                            // were built from it with ToList before the insert, so they do not get
                            // the 0.
                            dataCarte.Client2.ListeFamilleSecu = fliste;
                            dataCarte.Client2.ListeFamilleSecu.Insert(0, 0);
                        }
                    }
                    if (payeur != null)
                    {
                        _logger?.Info($"{LogPrefix} - SaveSelectedData => infos payeur : {payeur.Nom} {payeur.Prenom} {payeur.IDDossier}");
                        // A payer without a dossier (IDDossier -1) is written with number 0.
                        dataCarte.Client.EtatCivilPayeur = new EtatCivilV3 { Nom = payeur.Nom, Prenom = payeur.Prenom, Numero = (uint)(payeur.IDDossier == -1 ? 0 : payeur.IDDossier) };
                        dataCarte.Client2.EtatCivilPayeur = new EtatCivil2V3() { Nom = payeur.Nom, Prenom = payeur.Prenom, Numero = (uint)(payeur.IDDossier == -1 ? 0 : payeur.IDDossier) };
                    }
                }

                // UpdateAdresse is set only when the address comes from the card or ADRi.
                PatientCarteDataV3 patDataCarte = new PatientCarteDataV3
                {
                    ClientCarte = dataCarte.DeepCopy(),
                    Civilite = dataCarte.GetCivilite(),
                    UpdateAdresse = ChoixCoordonnees == DataSelectionSource.CarteVitale || ChoixCoordonnees == DataSelectionSource.ADRi
                };

                // EstPayeur is set only for creations; an update leaves the default.
                if (IsNew)
                    patDataCarte.EstPayeur = IsPrincipalSource;

                if (patDataCarte.ClientCarte != null && patDataCarte.ClientCarte.Client2 != null)
                {
                    patDataCarte.Nom = patDataCarte.ClientCarte.Client2.EtatCivilPatient?.Nom;
                    patDataCarte.Prenom = patDataCarte.ClientCarte.Client2.EtatCivilPatient?.Prenom;
                    // The birth date is passed as text through DateTime.ToString(), so its format
                    // follows the current culture.
                    patDataCarte.DateNaissance = patDataCarte.ClientCarte.Client.DateNaissance.Date.ToString();
                    patDataCarte.NumeroSS = patDataCarte.ClientCarte.Client.NumeroSS;
                }

                patDataCarte.IsCartePraticienPresente = ChoixAMO == DataSelectionSource.CarteVitale || ChoixAMO == DataSelectionSource.ADRi;
                // AMC is saved, and forced, only when it comes from the card or ADRi.
                if (ChoixAMC == DataSelectionSource.ADRi || ChoixAMC == DataSelectionSource.CarteVitale)
                    patDataCarte.SaveAMC = patDataCarte.ForceSaveAMC = true;

                // Exactly one of update and creation is set, from the base source: the dossier
                // means update, the card means creation.
                patDataCarte.UpdateExistingDossier = (source == DataSelectionSource.BasePatient);
                patDataCarte.CreateNewDossier = !patDataCarte.UpdateExistingDossier;



                _logger?.Info(LogPrefix + " - SaveSelectedData => Création des données et envoi OK. Envoi des données à Cyvelix...");

                // On success, the callback reloads the dossier with the same IsNew value, so a
                // freshly created dossier is found through the homonym search, and then signals
                // the end of the patient treatment. Saving is released only after that reload.
                // SetDataAsync therefore sees Saving true during it and selects every category of
                // the reloaded dossier instead of recomputing defaults. On failure, Saving is
                // simply released.
                MessengerInstance.Send<ADRiNotificationMessageAction<ADRiNotificationMessageResult>>(new ADRiNotificationMessageAction<ADRiNotificationMessageResult>(MvvmMessengerHelper.SEND_DATA, async r =>
                {
                    if (r.Success)
                    {
                        _logger?.Info("CALLBACK : " + LogPrefix + " - SaveSelectedData => Enregistrement réussi dans Cyvelix. Rafraîchissement du dossier patient.");
                        await TryFindDossierPatientAsync(IsNew);
                        MessengerInstance.Send(new EndOfTreatmentNotificationMessage(EndOfTreatmentNotificationMessage.Treatment.GetPatient));
                    }
                    Saving = false;
                })
                { MergedData = patDataCarte });

                _logger?.Info("**********************************************************************");
                _logger?.Info(LogPrefix + " - SaveSelectedData => OK");
                _logger?.Info("**********************************************************************");
                return true;
            }
            catch (Exception ex)
            {
                // An exception releases Saving and the method returns false, so the caller aborts.
                _logger?.Error(LogPrefix + " - SaveSelectedData", ex);
                Saving = false;
            }
            return false;
        }

        /// <summary>
        /// Uses reference equality: the message belongs to this comparer only if its DataSender is
        /// the very view model held for the named source. A source with no data, or Aucune, gives
        /// false.
        /// </summary>
        public bool CheckMessageIdentity(DataSelectionNotificationMessage data)
        {
            switch (data.Source)
            {
                case DataSelectionSource.BasePatient:
                    return (DossierPatient != null && data.DataSender == DossierPatient);
                case DataSelectionSource.CarteVitale:
                    return (CarteVitale != null && data.DataSender == CarteVitale);
                case DataSelectionSource.ADRi:
                    return (DonneesADRi != null && data.DataSender == DonneesADRi);
                default:
                    return false;
            }
        }

        /// <summary>
        /// True while SelectDefaultValues runs, which makes CheckAMCSourceSelectionFromAMO do
        /// nothing during that time. The finally block then runs that check once.
        /// </summary>
        private bool IsSelectingDefaultValues { get; set; }
        /// <summary>
        /// Compares the loaded sources and preselects one source per category by setting the
        /// IsSelected* flags on the source view models. AMO prefers ADRi, then the card, then the
        /// dossier, the dossier only when the AMO data agree. AMC, address and identity each follow
        /// the rules below. Does nothing in design mode, and exceptions are logged.
        /// </summary>
        private void SelectDefaultValues()
        {
            if (IsInDesignMode)
            {
                return;
            }

            try
            {
                IsSelectingDefaultValues = true;
                _logger.Info(LogPrefix + " - SelectDefaultValues - Début de la comparaison des données...");


                // Identity, address and AMC are compared only when a dossier is loaded. Otherwise
                // ShowIdentite, ShowAdresse and ShowAMC keep their previous values, which are true
                // at start.
                CompareAMO();
                if (DossierPatient != null)
                {
                    CompareIdentite();
                    CompareAdresse();
                    CompareAMC();
                }

                // These two are computed properties, so they must be raised by hand after the
                // comparison.
                RaisePropertyChanged(() => SomethingDifferent);
                RaisePropertyChanged(() => EverythingIsOk);


                _logger.Info(LogPrefix + " - SelectDefaultValues - Choix des sources pour AMO et AMC");


                DataSelectionSource AMOSrc = DataSelectionSource.Aucune;
                DataSelectionSource AMCSrc = DataSelectionSource.Aucune;
                DataSelectionSource AdrSrc = DataSelectionSource.Aucune;
                DataSelectionSource IdSrc = DataSelectionSource.Aucune;

                // Sélection de la source d'AMO:
                if (AMOCompareResult != 0)
                {
                    // When the AMO data differ, the dossier is never chosen, and with both ADRi
                    // and the card missing nothing is selected. When they agree, the dossier is
                    // the last fallback.
                    if (DonneesADRi != null)
                    {
                        AMOSrc = DataSelectionSource.ADRi;
                        DonneesADRi.IsSelectedAMO = true;
                    }
                    else if (CarteVitale != null)
                    {
                        AMOSrc = DataSelectionSource.CarteVitale;
                        CarteVitale.IsSelectedAMO = true;
                    }
                }
                else
                {
                    if (DonneesADRi != null)
                    {
                        AMOSrc = DataSelectionSource.ADRi;
                        DonneesADRi.IsSelectedAMO = true;
                    }
                    else if (CarteVitale != null)
                    {
                        AMOSrc = DataSelectionSource.CarteVitale;
                        CarteVitale.IsSelectedAMO = true;
                    }
                    else if (DossierPatient != null)
                    {
                        AMOSrc = DataSelectionSource.BasePatient;
                        DossierPatient.IsSelectedAMO = true;
                    }
                }

                // Sélection de la source d'AMC si AMC selectionnée:
                if (ShowAMC)
                {
                    // When AMC differs, the first source whose AMC is open wins, checked in the
                    // order dossier, ADRi, card.
                    if (DossierPatient != null && DossierPatient.IsAMCOpen)
                    {
                        AMCSrc = DataSelectionSource.BasePatient;
                        DossierPatient.IsSelectedAMC = true;
                    }
                    else if (DonneesADRi != null && DonneesADRi.IsAMCOpen)
                    {
                        AMCSrc = DataSelectionSource.ADRi;
                        DonneesADRi.IsSelectedAMC = true;
                    }
                    else if (CarteVitale != null && CarteVitale.IsAMCOpen)
                    {
                        AMCSrc = DataSelectionSource.CarteVitale;
                        CarteVitale.IsSelectedAMC = true;
                    }
                }

                // Sélection de la source d'AMC si AMC non selectionnée:
                if (AMCSrc == DataSelectionSource.Aucune)
                {
                    // If no open AMC was found, or AMC did not differ, the first present source
                    // wins, in the order dossier, ADRi, card.
                    if (DossierPatient != null)
                    {
                        AMCSrc = DataSelectionSource.BasePatient;
                        DossierPatient.IsSelectedAMC = true;
                    }
                    else if (DonneesADRi != null)
                    {
                        AMCSrc = DataSelectionSource.ADRi;
                        DonneesADRi.IsSelectedAMC = true;
                    }
                    else if (CarteVitale != null)
                    {
                        AMCSrc = DataSelectionSource.CarteVitale;
                        CarteVitale.IsSelectedAMC = true;
                    }
                }

                // Sélection de la source d'Adresse

                if (!string.IsNullOrWhiteSpace(DossierPatient?.Adresse))
                {
                    // Address comes from the first source with a non-blank address: dossier, then
                    // ADRi, then card. If all are blank, no address source is selected.
                    AdrSrc = DataSelectionSource.BasePatient;
                    DossierPatient.IsSelectedAdresse = true;
                }
                else if (!string.IsNullOrWhiteSpace(DonneesADRi?.Adresse))
                {
                    AdrSrc = DataSelectionSource.ADRi;
                    DonneesADRi.IsSelectedAdresse = true;
                }
                else if (!string.IsNullOrWhiteSpace(CarteVitale?.Adresse))
                {
                    AdrSrc = DataSelectionSource.CarteVitale;
                    CarteVitale.IsSelectedAdresse = true;
                }


                // Sélection de la source d'Identité
                if (ShowIdentite)
                {
                    // When identities differ, the external sources come first: ADRi, then card,
                    // then dossier. When they agree, or nothing was chosen, the dossier comes
                    // first.
                    if (DonneesADRi != null)
                    {
                        IdSrc = DataSelectionSource.ADRi;
                        DonneesADRi.IsSelectedIdentite = true;
                    }
                    else if (CarteVitale != null)
                    {
                        IdSrc = DataSelectionSource.CarteVitale;
                        CarteVitale.IsSelectedIdentite = true;
                    }
                    else if (DossierPatient != null)
                    {
                        IdSrc = DataSelectionSource.BasePatient;
                        DossierPatient.IsSelectedIdentite = true;
                    }
                }

                // Sélection de la source d'Identité si non sélectionnée
                if (IdSrc == DataSelectionSource.Aucune)
                {
                    if (DossierPatient != null)
                    {
                        IdSrc = DataSelectionSource.BasePatient;
                        DossierPatient.IsSelectedIdentite = true;
                    }
                    else if (DonneesADRi != null)
                    {
                        IdSrc = DataSelectionSource.ADRi;
                        DonneesADRi.IsSelectedIdentite = true;
                    }
                    else if (CarteVitale != null)
                    {
                        IdSrc = DataSelectionSource.CarteVitale;
                        CarteVitale.IsSelectedIdentite = true;
                    }
                }

                _logger.Info($"{LogPrefix} - SelectDefaultValues => Choix AMO {AMOSrc}");
                _logger.Info($"{LogPrefix} - SelectDefaultValues => Choix AMC/Adresse/Identité {AMCSrc}");
                _logger.Info($"{LogPrefix} - SelectDefaultValues => Choix Adresse {AdrSrc}");
                _logger.Info($"{LogPrefix} - SelectDefaultValues => Choix Identité {IdSrc}");
            }
            catch (Exception p_ex)
            {
                _logger.Error(LogPrefix + " - SelectDefaultValues", p_ex);
            }
            finally
            {
                // Always runs, even after an exception. It clears the flag, treats AMO as the last
                // change and aligns AMC with the AMO choice once.
                IsSelectingDefaultValues = false;
                LastChange = DataSelectionType.AMO;
                CheckAMCSourceSelectionFromAMO();
            }
        }

        /// <summary>
        /// Category of the latest selection message, or AMO after default selection.
        /// </summary>
        private DataSelectionType LastChange { get; set; }

        /// <summary>
        /// Keeps AMO and AMC on consistent sources when they differ. The two are linked when the
        /// AMO source has a service code from the list below, or when IsAMCFromAMO reports the AMC
        /// source's AMC as derived from AMO. If AMO changed last, AMC moves to the AMO source; if
        /// AMC changed last, AMO moves to the AMC source. Nothing happens when either choice is
        /// Aucune or while defaults are being set.
        /// </summary>
        private void CheckAMCSourceSelectionFromAMO()
        {
            if (!IsSelectingDefaultValues && ChoixAMO != ChoixAMC)
            {
                bool IsAMOFromSecu = false;
                bool IsAMCFromAMO = false;

                // Codes are matched as exact strings, so "01" or " 1" do not count.
                List<string> codeAMOFromSecu = new List<string>(new string[] { "1", "2", "3", "12", "13", "14" });

                switch (ChoixAMO)
                {
                    case DataSelectionSource.BasePatient:
                        IsAMOFromSecu = DossierPatient?.CodeService != null && codeAMOFromSecu.Contains(DossierPatient.CodeService);
                        break;
                    case DataSelectionSource.CarteVitale:
                        IsAMOFromSecu = CarteVitale?.CodeService != null && codeAMOFromSecu.Contains(CarteVitale.CodeService);
                        break;
                    case DataSelectionSource.ADRi:
                        IsAMOFromSecu = DonneesADRi?.CodeService != null && codeAMOFromSecu.Contains(DonneesADRi.CodeService);
                        break;
                    default:
                        return;
                }

                switch (ChoixAMC)
                {
                    case DataSelectionSource.BasePatient:
                        IsAMCFromAMO = DossierPatient.BaseCarte.IsAMCFromAMO();
                        break;
                    case DataSelectionSource.CarteVitale:
                        IsAMCFromAMO = CarteVitale.BaseCarte.IsAMCFromAMO();
                        break;
                    case DataSelectionSource.ADRi:
                        IsAMCFromAMO = DonneesADRi.BaseCarte.IsAMCFromAMO();
                        break;
                    default:
                        return;
                }

                switch (LastChange)
                {
                    case DataSelectionType.AMO:

                        // AMO taken from ADRi pulls ADRi's AMC along, unless the dossier already
                        // has an open, selected AMC while ADRi's AMC is closed. Otherwise a linked
                        // AMC, or an AMC sitting on ADRi, is moved to the AMO source when that
                        // source is the dossier or the card.
                        if (ChoixAMO == DataSelectionSource.ADRi && !DonneesADRi.IsSelectedAMC && !(DossierPatient != null && DossierPatient.IsSelectedAMC && DossierPatient.IsAMCOpen && !DonneesADRi.IsAMCOpen))
                        {
                            DonneesADRi.IsSelectedAMC = true;
                        }
                        else if (IsAMOFromSecu || IsAMCFromAMO || ChoixAMC == DataSelectionSource.ADRi)
                        {
                            switch (ChoixAMO)
                            {
                                case DataSelectionSource.BasePatient:
                                    if (!DossierPatient.IsSelectedAMC)
                                        DossierPatient.IsSelectedAMC = true;
                                    break;
                                case DataSelectionSource.CarteVitale:
                                    if (!CarteVitale.IsSelectedAMC)
                                        CarteVitale.IsSelectedAMC = true;
                                    break;
                            }
                        }
                        break;
                    case DataSelectionType.AMC:
                        // When AMC changed last and the two are linked, AMO is moved to the source
                        // of the AMC.
                        if (IsAMOFromSecu || IsAMCFromAMO)
                        {
                            switch (ChoixAMC)
                            {
                                case DataSelectionSource.BasePatient:
                                    if (!DossierPatient.IsSelectedAMO)
                                        DossierPatient.IsSelectedAMO = true;
                                    break;
                                case DataSelectionSource.CarteVitale:
                                    if (!CarteVitale.IsSelectedAMO)
                                        CarteVitale.IsSelectedAMO = true;
                                    break;
                                case DataSelectionSource.ADRi:
                                    if (!DonneesADRi.IsSelectedAMO)
                                        DonneesADRi.IsSelectedAMO = true;
                                    break;
                            }
                        }
                        break;
                }

            }
        }

        /// <summary>
        /// Requests ADRi data for this comparer through a GET_ADRIDATAS message. It does nothing
        /// while a request is pending, and nothing when ADRi data already exist unless bForce is
        /// set, as on the REFRESH_ADRI path. The request carries the card record when present, else
        /// the dossier record, so at least one must be loaded. The callback stores the reply
        /// through SetDataAsync or records HasError.
        /// </summary>
        public void CheckADRi(bool bForce = false)
        {
            if (ADRiMsg == ADRiMessage.WaitingForResponse)
                return;

            // Used only for the log line below; the card takes precedence over the dossier.
            string nom = CarteVitale != null ? CarteVitale.Nom : DossierPatient?.Nom;
            string prenom = CarteVitale != null ? CarteVitale.Prenom : DossierPatient?.Prenom;
            string nss = CarteVitale != null ? CarteVitale.NumeroSS : DossierPatient?.NumeroSS;

            _logger?.Info(LogPrefix + " - CheckADRi - Interrogation ADRi pour " + nom + " " + prenom + " " + nss);

            if (DonneesADRi != null && !bForce)
            {
                _logger?.Info(LogPrefix + " - CheckADRi => Données ADRi déjà présentes. Fin de l'appel.");

                return;
            }

            ADRiNotificationMessageAction<ADRiNotificationMessageResult> msg = new ADRiNotificationMessageAction<ADRiNotificationMessageResult>(this, MvvmMessengerHelper.GET_ADRIDATAS, async R =>
            {
                if (R.Success)
                {
                    ADRiMsg = ADRiMessage.None;
                    _logger?.Info("CALLBACK : "+LogPrefix + " - Réception de données ADRi...");
                    if(await SetDataAsync((DataClientViewModel)R.Data, DataSelectionSource.ADRi))
                        _logger?.Info("CALLBACK : "+LogPrefix + " - Données ADRi correctement réceptionnées pour " + DonneesADRi.Nom + " " + DonneesADRi.Prenom + " " + DonneesADRi.NumeroSS);
                }
                else
                {
                    ADRiMsg = ADRiMessage.HasError;
                }
                RaisePropertyChanged(() => ADRiRequested);
            });
            if (CarteVitale != null)
            {
                _logger?.Info(LogPrefix + " - CheckADRi => Envoi de la requête avec les données de la carte vitale.");
                msg.Data = CarteVitale.BaseCarte;
            }
            else
            {
                _logger?.Info(LogPrefix + " - CheckADRi => Envoi de la requête avec les données de la base patient.");
                msg.Data = DossierPatient.BaseCarte;
            }
            // The pending state and date are set before sending. A callback that runs during Send
            // then leaves its own state (None or HasError) in place instead of having it
            // overwritten.
            ADRiMsg = ADRiMessage.WaitingForResponse;
            ADRiRequestDate = DateTime.Now.Date;
            MessengerInstance.Send(msg);
        }

        /// <summary>
        /// Looks up candidate dossiers by the first four letters of the card name, or of the
        /// dossier name when there is no card. Each candidate is rated against the card and kept
        /// only if it matches; with no card, all are kept. If none remain and ADRi gives a
        /// different name, the search is repeated once with that name.
        /// DossierSearchWaitingForResponse makes overlapping calls return at once.
        /// </summary>
        public async Task GetPatientsAsync()
        {
            if (DossierSearchWaitingForResponse)
                return;
            _logger?.Info(LogPrefix + " - GetPatientsAsync - Start...");
            DossierSearchWaitingForResponse = true;
            List<PatientResourceViewModel> TList = new List<PatientResourceViewModel>();
            try
            {
                DossierHomonymes.Clear();
                _logger?.Info(LogPrefix + " - GetPatientsAsync - Récupération des homonymes");

                string identite = CarteVitale != null ? CarteVitale.Nom : (DossierPatient != null ? DossierPatient.Nom : null);

                // A blank name ends the search; the finally block still clears the busy flag.
                if (string.IsNullOrWhiteSpace(identite))
                    return;

                while (true)
                {
                    // Example: "ABCDEFG" searches "ABCD"; names of four letters or fewer are used
                    // whole.
                    string name = identite.Length > 4 ? identite.Substring(0, 4) : identite;

                    List<PatientResource> knownPatients;
                    // When _webApiShunterService reports itself available, one call returns at
                    // most 50 patients; otherwise the patient service is read page by page.
                    if(_webApiShunterService.IsAvailable())
                    {
                        _logger.Warning(LogPrefix + " - GetPatientsAsync - !!! Utilisation du mode dégragé pour une configuration de type NAS !!!");
                        knownPatients = _webApiShunterService.GetPatientsByNameOrFirstName(name, 50);
                    }
                    else
                    {
                        knownPatients = new List<PatientResource>();
                         
                        int patientId = 0;
                        const int pageSize = 200;
                        // Pages of 200 are requested from the last id received, and the loop
                        // continues only while a page is full. Example: 450 matches give pages of
                        // 200, 200 and 50, then stop; exactly 400 need a third call that returns
                        // nothing. A failing or null page is logged and ends the loop, keeping the
                        // pages already read.
                        for (int count = pageSize; count == pageSize;)
                        {
                            try
                            {
                                var page = await _patientService?.GetAllAsync(name, patientId, pageSize);
                                if (page != null)
                                {
                                    count = page.Count();
                                    if (count <= 0)
                                        break;
                                    patientId = (int)page.Last().Id.Value;
                                    knownPatients.AddRange(page.Select(x => (PatientResource)x));
                                    continue;
                                }
                                throw new InvalidOperationException("Echec d'accès à la lecture des patients par WebApi");
                            }
                            catch (Exception ex)
                            {
                                _logger?.Error("Echec de la lecture des patients par nom avec filtre = " + name, ex);
                                count = 0;
                            }
                        }
                    }
                    // Only the _webApiShunterService path can leave the list null. That case
                    // resets the flags and ends with no homonyms.
                    if (knownPatients == null)
                    {
                        _logger?.Error(LogPrefix + " - GetPatientsAsync - _patientService.GetAllAsync a échoué.");

                        DossierSearchWaitingForResponse = false;
                        HasHomonyms = false;
                        return;
                    }
                    _logger?.Info(LogPrefix + " - GetPatientsAsync - " + knownPatients.Count + " dossier(s) potentiels trouvés");

                    foreach (PatientResource p in knownPatients)
                    {
                        PatientResourceViewModel PResourceVM = (PatientResourceViewModel)p;
                        if (CarteVitale != null)
                        {
                            PResourceVM.SetMatchLevel(CarteVitale);
                        }
                        // With a card, candidates rated NoMatch are dropped; without one, every
                        // candidate is kept.
                        if (PResourceVM.Match > PatientMatchLevel.NoMatch || CarteVitale == null)
                        {
                            TList.Add(PResourceVM);
                        }
                    }

                    if (TList.Count != 0)
                        break;
                    // The ADRi retry is taken at most once, and only with an ADRi name that is
                    // non-blank and different from the one just searched.
                    if (string.IsNullOrWhiteSpace(DonneesADRi?.Nom) || DonneesADRi.Nom == identite || ResearchExtendedToADRi)
                        break;

                    identite = DonneesADRi.Nom;
                    ResearchExtendedToADRi = true;
                }
                // Sorted with the element type's default ordering before being published.
                TList.Sort();
                DossierHomonymes = new ThreadSafeObservableCollection<PatientResourceViewModel>(TList);

                // A single candidate is not treated as homonyms; HasHomonyms needs at least two.
                HasHomonyms = DossierHomonymes.Count > 1;
            }
            catch (Exception ex)
            {
                _logger?.Error(LogPrefix + " - GetPatientsAsync", ex);
            }
            finally
            {
                // Reset so the next search starts again from the card or dossier name.
                ResearchExtendedToADRi = false;
                DossierSearchWaitingForResponse = false;
            }
            _logger?.Info(LogPrefix + " - GetPatientsAsync => Ok");
        }

        #region RelayCommands

        private RelayCommand _CheckHomonymsCommand;
        /// <summary>
        /// Searches only when homonyms are not already flagged.
        /// </summary>
        public RelayCommand CheckHomonymsCommand => _CheckHomonymsCommand ?? (_CheckHomonymsCommand = new RelayCommand(async () =>
        {
            if (!HasHomonyms)
            {
                await GetPatientsAsync();
            }
        }));

        private RelayCommand _ADRiRequestCommand;
        public RelayCommand ADRiRequestCommand => _ADRiRequestCommand ?? (_ADRiRequestCommand = new RelayCommand(() =>
        {
            CheckADRi();
        }));

        private RelayCommand _RefreshDossiersCommand;
        /// <summary>
        /// Drops the loaded dossier before searching again. Without card data,
        /// TryFindDossierPatientAsync then has no identity and returns false.
        /// </summary>
        public RelayCommand RefreshDossiersCommand => _RefreshDossiersCommand ?? (_RefreshDossiersCommand = new RelayCommand(async () =>
        {
            DossierPatient = null;
            await TryFindDossierPatientAsync();
        }));

        private RelayCommand<PatientResourceViewModel> _ChoixDossierCommand;
        /// <summary>
        /// Loads the dossier picked by the user. If it loaded, the link between the card and that
        /// dossier is stored, so the next reading of the same card can find it through
        /// TryFindDossierPatientFromDBAsync.
        /// </summary>
        public RelayCommand<PatientResourceViewModel> ChoixDossierCommand => _ChoixDossierCommand ?? (_ChoixDossierCommand = new RelayCommand<PatientResourceViewModel>(async P =>
        {
            bool found = (P != null);
            if (found)
            {
                found = await FillDossierPatientAsync(P);
            }
            //Sauvagarde en base de cette sélection dossier => gestion des dossiers fusionnés
            if (found)
            {
                await SaveCarteVitaleDossierAsync();
            }
            else
            {
                _logger?.Info(LogPrefix + " - ChoixDossierCommand => PatientResourceViewModel est null.");
            }
        }));

        private RelayCommand<string> _ForceFichePatientCommand;
        /// <summary>
        /// Loads the dossier whose number the user typed; non-numeric text is only logged.
        /// ForceFicheNotFound reports only whether a patient came back for the number, not whether
        /// loading it worked.
        /// </summary>
        public RelayCommand<string> ForceFichePatientCommand => _ForceFichePatientCommand ?? (_ForceFichePatientCommand = new RelayCommand<string>(async numFicheStr =>
        {
            ForceFicheNotFound = false;

            try
            {
                if (int.TryParse(numFicheStr, out int numFiche))
                {
                    PatientV3 P;
                    if (_webApiShunterService.IsAvailable())
                    {
                        P = _webApiShunterService.GetPatientByUniqueId(numFiche);
                    }
                    else
                    { 
                        P = await _patientService?.GetAsync(numFiche);
                    }
                    bool found = (P != null);

                    if (found)
                    {
                        // No SetMatchLevel call precedes this load, so the dossier gets whatever
                        // Match value the conversion produces.
                        found = await FillDossierPatientAsync((PatientResourceViewModel)(PatientResource)P);
                    }

                    if (found)
                    {
                        await SaveCarteVitaleDossierAsync();
                    }

                    ForceFicheNotFound = P == null;
                }
                else
                {
                    _logger?.Info(LogPrefix + " - ForceFichePatientCommand => numéro de Fiche n'est pas un nombre.");
                }
            }
            catch (Exception ex)
            {
                _logger?.Error(LogPrefix + " - ForceFichePatientCommand", ex);
            }
        }));

        /// <summary>
        /// True from the start of SaveSelectedData until its callback, a refusal or an exception.
        /// SaveSelectedData refuses to run while it is set, and SetDataAsync skips default
        /// selection during that time.
        /// </summary>
        private bool _Saving;
        public bool Saving
        {
            get
            {
                return _Saving;
            }
            set
            {
                Set(ref _Saving, value);
            }
        }

        private bool _ForceFicheNotFound;
        public bool ForceFicheNotFound
        {
            get
            {
                return _ForceFicheNotFound;
            }
            set
            {
                Set(ref _ForceFicheNotFound, value);
            }
        }

        private RelayCommand _HomonymesCommand;
        /// <summary>
        /// The command's action is empty; its CanExecute returns HasHomonyms.
        /// </summary>
        public RelayCommand HomonymesCommand => _HomonymesCommand ?? (_HomonymesCommand = new RelayCommand(() =>
        {
        }, () =>
        {
            return HasHomonyms;
        }));


        /// <summary>
        /// Set when GetPatientsAsync switches to the ADRi name, so that switch happens once per
        /// search.
        /// </summary>
        private bool ResearchExtendedToADRi { get; set; } = false;

        private RelayCommand _CreateNewDossierCommand;
        private DateTime CreateNewDossierCommand_LastCall = DateTime.MinValue;
        public RelayCommand CreateNewDossierCommand => _CreateNewDossierCommand ?? (_CreateNewDossierCommand = new RelayCommand(() =>
        {
            // Calls less than two seconds after the last accepted one are ignored; for example, a
            // double click 0.5 s apart creates one dossier. Only accepted calls move the
            // timestamp.
            if ((DateTime.Now - CreateNewDossierCommand_LastCall).TotalSeconds < 2)
                return;
            CreateNewDossierCommand_LastCall = DateTime.Now;
            CheckAndSaveData(true);
        }));

        private RelayCommand _dmpManagerCommand;

        public RelayCommand ShowDMPManagementCommand => _dmpManagerCommand ?? (_dmpManagerCommand = new RelayCommand(()=>
        {
            // The DMP view model is handed to the shared data context before the message is sent,
            // so the context already holds it when the message goes out.
            ServiceLocator.Current.GetInstance<DMPDataContextViewModel>().VM = DMPVM;
            MessengerInstance.Send<NotificationMessage>(new NotificationMessage(MvvmMessengerHelper.MSG_DMP_MANAGE));
        }));
        #endregion RelayCommands
        #endregion Partie Commandes

        /// <summary>
        /// ADRi request states set by the constructor and CheckADRi; every value except None makes
        /// ADRiHasMessage true.
        /// </summary>
        public enum ADRiMessage
        {
            WaitingForAction,
            WaitingForResponse,
            HasError,
            None
        }

        /// <summary>
        /// Looks for the dossier matching the card, or the loaded dossier when there is no card.
        /// Outside creation, it first tries the dossier id the identity already carries, else a
        /// stored card-to-dossier link. If that finds nothing, it searches homonyms and loads the
        /// single best match. Found reports only those first lookups; a dossier loaded from the
        /// homonym list leaves it false. With IsNew, the direct lookups are skipped and the first
        /// candidate of the best level is taken even if others share that level.
        /// </summary>
        public async Task<bool> TryFindDossierPatientAsync(bool IsNew = false)
        {
            bool Found = false;
            DState = DossierState.WaitingForResult;
            DataClientViewModel identite = CarteVitale != null ? CarteVitale : (DossierPatient != null ? DossierPatient : null);
            if (identite == null)
                return false;
            try
            {
                PatientResourceViewModel itemfound = null;

                if (!IsNew)
                {
                    // A positive id means the identity already names a dossier; it is used only if
                    // that dossier still matches the card.
                    if (identite.IDDossier > 0)
                    {
                        PatientV3 P = await _patientService.GetAsync(identite.IDDossier);
                        if (P != null)
                        {
                            itemfound = (PatientResourceViewModel)(PatientResource)P;
                            itemfound.SetMatchLevel(CarteVitale);
                            if (itemfound.Match != PatientMatchLevel.NoMatch)
                            {
                                Found = await FillDossierPatientAsync(itemfound);
                            }
                        }
                    }
                    else
                    {
                        itemfound = await TryFindDossierPatientFromDBAsync(identite);
                        if (itemfound != null)
                        {
                            Found = true;
                            // The found dossier is added to the list only when the list is empty.
                            if (DossierHomonymes.Count() == 0)
                            {
                                DossierHomonymes.Add(itemfound);
                            }
                        }
                    }
                }

                if (!Found)
                {
                    await GetPatientsAsync();
                    if (DossierHomonymes.Count > 0)
                    {
                        List<PatientResourceViewModel> LocalDossierHomonymes = DossierHomonymes.ToList();
                        _logger?.Info(LogPrefix + " - TryFindDossierPatientAsync - Recherche d'un dossier correspondant à : " + identite.Nom + " " + identite.Prenom + " " + identite.NumeroSS);
                        // Levels are walked from highest to lowest, stopping at NoMatch, and the
                        // first level holding candidates decides. One candidate, or any number
                        // with IsNew, loads the first one and stores the card link. Two or more
                        // otherwise set IsAmbigous and nothing is loaded. Loading goes through
                        // SetDataAsync, which sets IsOk.
                        foreach (var level in new List<PatientMatchLevel>((PatientMatchLevel[])Enum.GetValues(typeof(PatientMatchLevel))).OrderByDescending<PatientMatchLevel, PatientMatchLevel>(x => x))
                        {
                            if (level == PatientMatchLevel.NoMatch)
                                break;
                            int count = LocalDossierHomonymes.Where(d => d.Match == level).Count();
                            if (count != 0)
                            {
                                if (count == 1 || IsNew)
                                {
                                    PatientResourceViewModel P = LocalDossierHomonymes.First(d => d.Match == level);
                                    _logger?.Info(LogPrefix + " - TryFindDossierPatientAsync => 1 dossier trouvé (Match " + level + "). Construction de ClientCarteAdri");

                                    if (await FillDossierPatientAsync(P))
                                    {
                                        await SaveCarteVitaleDossierAsync();
                                    }
                                    break;
                                }
                                else
                                {
                                    DState = DossierState.IsAmbigous;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // An empty homonym list gives NoDossierFound.
                        DState = DossierState.NoDossierFound;
                    }
                }

            }
            catch (Exception ex)
            {
                _logger?.Error(LogPrefix + " - TryFindDossierPatientAsync", ex);
                DState = DossierState.NoDossierFound;
            }

            // A successful lookup means the API answered, so a false ApiIsOk is corrected and
            // broadcast. The Sender check in the constructor keeps this comparer from handling its
            // own message.
            if (Found)
            {
                if(!ApiIsOk)
                {
                    ApiIsOk = true;
                    MessengerInstance.Send(new BooleanNotificationMessage(this, MvvmMessengerHelper.API_STATE) { Value = true });
                }
            }
            return Found;
        }

        /// <summary>
        /// Each part is a distinct power of two, so CompareAMO can OR them into one mask. Example:
        /// differing Caisse (4) and ALD (64) give AMOCompareResult 68.
        /// </summary>
        public enum AMOComparePart { DateNaissance = 1, NumSS = 2, Caisse = 4, Centre = 8, AMO = 16, Maternite = 32, ALD = 64, FSV = 128, AT = 256, CodeService = 512 }
        /// <summary>
        /// IsAmbigous means several candidates share the best match level; WaitingForResult is set
        /// at the start of each TryFindDossierPatientAsync.
        /// </summary>
        public enum DossierState { IsOk = 1, NoDossierFound = 2, IsAmbigous = 3, WaitingForResult = 4 }

        /// <summary>
        /// Reads the stored card-to-dossier links for this name, first name, birth date and social
        /// security number. With one link, its dossier is loaded if it still matches the card. With
        /// several, only links carrying the card's twin rank are tried, from last to first. A link
        /// whose fetched dossier fails to match or load is removed, except the first one tried,
        /// which is kept in SavedDossier. Returns the dossier loaded, or null. The several-link
        /// branch reads the card record, so it needs CarteVitale.
        /// </summary>
        public async Task<PatientResourceViewModel> TryFindDossierPatientFromDBAsync(DataClientViewModel identite)
        {
            bool Found = false;
            PatientV3 P = null;
            PatientResourceViewModel itemfound = null;
            //Récupération de l'enregistrement
            List<CarteVitaleDossier> records = await _carteVitaleService.GetCarteVitaleDossierAsync(identite.Nom, identite.Prenom, identite.DateNaissance.Date, identite.NumeroSS);


            if (records != null && records.Count > 0)
            {
                if (records.Count == 1)
                {
                    CarteVitaleDossier record = records[0];
                    int dossierId = record.DossierId;
                    SavedDossier = record;
                    _logger?.Info($"{LogPrefix} - TryFindDossierPatientAsync - Lors de la dernière lecture le dossier {dossierId} a été utilisé pour : {identite.Nom} {identite.Prenom} {identite.NumeroSS}");
                    P = await _patientService.GetAsync(dossierId);
                    if (P != null)
                    {
                        itemfound = (PatientResourceViewModel)(PatientResource)P;
                        itemfound.SetMatchLevel(CarteVitale);
                        if (itemfound.Match != PatientMatchLevel.NoMatch)
                        {
                            Found = await FillDossierPatientAsync(itemfound);
                        }
                    }
                }
                else
                {
                    int rangG;
                    if (!string.IsNullOrWhiteSpace(CarteVitale.BaseCarte.Client2.BeneficiaireSV.RangGemelaire) && int.TryParse(CarteVitale.BaseCarte.Client2.BeneficiaireSV.RangGemelaire, out rangG))
                    {
                        var res = records.Where(d => d.RangGe == rangG);
                        if (res != null)
                        {
                            List<CarteVitaleDossier> Lres = res.ToList();
                            // Example: two links carry the card's rank. The later one is tried
                            // first; if it fails to load, it is kept as SavedDossier, and then the
                            // earlier one loads and replaces SavedDossier. When several load, each
                            // load replaces DossierPatient, so the earliest loadable link is the
                            // one left.
                            for (int i = res.Count() - 1; i >= 0; i--)
                            {
                                CarteVitaleDossier record = Lres[i];
                                bool isLast = (i == res.Count() - 1);
                                P = await _patientService.GetAsync(record.DossierId);
                                if (P != null)
                                {
                                    PatientResourceViewModel candidate = (PatientResourceViewModel)(PatientResource)P;
                                    candidate.SetMatchLevel(CarteVitale);
                                    bool loaded = false;
                                    if (candidate.Match != PatientMatchLevel.NoMatch)
                                    {
                                        loaded = await FillDossierPatientAsync(candidate);
                                    }
                                    if (loaded)
                                    {
                                        itemfound = candidate;
                                        SavedDossier = record;
                                        Found = true;
                                    }
                                    else
                                    {
                                        if (!isLast)
                                        {
                                            // Only links whose patient was fetched but did not
                                            // match or load are removed; a link whose patient came
                                            // back null is left alone.
                                            await _carteVitaleService.RemoveCarteVitaleDossierAsync(record.CarteVitaleDossierId);
                                        }
                                        else
                                        {
                                            SavedDossier = record;
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }
            return Found ? itemfound : null;
        }



        /// <summary>
        /// Fetches the full record of a dossier and installs it as DossierPatient, carrying over
        /// the candidate's match level so that CheckAndSaveData can warn about low levels. A null
        /// answer is retried at once with one trial fewer, so the default of 4 allows five calls in
        /// total. An exception is logged and gives false without retry. The result of SetDataAsync
        /// is not checked; true is returned once it completes.
        /// </summary>
        private async Task<bool> FillDossierPatientAsync(PatientResourceViewModel Dossier, int NbRemainingTrials = 4)
        {
            try
            {

                _logger?.Info($"{LogPrefix} - FillDossierPatientAsync => Construction de ClientCarteAdri pour {Dossier?.DossierId}");
                ClientCarteAdri ccarte = null;

                if(_webApiShunterService.IsAvailable())
                {
                    _logger.Warning(LogPrefix + " - FillDossierPatientAsync - !!! Utilisation du mode dégragé pour une configuration de type NAS !!!");
                    ccarte = _webApiShunterService.GetClientCarteAdriByUniqueId(Dossier.DossierId);
                }
                else
                {
                    ccarte = await _patientService?.GetClientCarteAsync(Dossier.DossierId);
                }

                if (ccarte != null)
                {
                    _logger?.Info(LogPrefix + " - FillDossierPatientAsync => réception d'un ClientCarteAdri OK. Conversion en DataClientViewModel...");
                    DataClientViewModel c = (DataClientViewModel)ccarte;
                    if (c != null)
                    {
                        c.DMatchLevel = Dossier.Match;
                        await SetDataAsync(c, DataSelectionSource.BasePatient);
                        _logger?.Info(LogPrefix + " - FillDossierPatientAsync => Set de DossierPatient OK");
                        return true;
                    }
                    
                }
                else
                {
                    _logger?.Info($"{LogPrefix} - FillDossierPatientAsync => Set de DossierPatient KO. {NbRemainingTrials} tentatives restantes");
                    if (NbRemainingTrials > 0)
                    {
                        _logger?.Info($"{LogPrefix} - FillDossierPatientAsync => Set de DossierPatient nouvel essai pour {Dossier.DossierId}");
                        return await FillDossierPatientAsync(Dossier, --NbRemainingTrials);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger?.Error(LogPrefix + " - FillDossierPatientAsync", ex);

            }
            return false;
        }

        /// <summary>
        /// Writes the link between the card and the loaded dossier. It reuses SavedDossier when one
        /// is known; otherwise it builds a record from the card identity and twin rank, with a null
        /// rank when blank. It then sets the dossier id and keeps the stored result, so
        /// DossierPatient must be loaded. Without a card, nothing is written and the result only
        /// tells whether a link was already known.
        /// </summary>
        private async Task<bool> SaveCarteVitaleDossierAsync()
        {
            if (CarteVitale != null)
            {
                CarteVitaleDossier dossierRecord = SavedDossier ?? (SavedDossier = new CarteVitaleDossier
                {
                    Nom = CarteVitale.Nom,
                    Prenom = CarteVitale.Prenom,
                    DateNaissance = CarteVitale.DateNaissance,
                    NumSS = CarteVitale.NumeroSS,
                    RangGe = string.IsNullOrWhiteSpace(CarteVitale.BaseCarte.Client2.BeneficiaireSV.RangGemelaire) ? null : (int?)Convert.ToInt32(CarteVitale.BaseCarte.Client2.BeneficiaireSV.RangGemelaire)
                });
                dossierRecord.DossierId = DossierPatient.IDDossier;
                _logger?.Info($"{LogPrefix} - ChoixDossierCommand => sauvegarde en base du choix du dossier {dossierRecord.DossierId} pour {DossierPatient.Nom} {DossierPatient.Prenom} {DossierPatient.DateNaissanceStr} {DossierPatient.NumeroSS}");
                SavedDossier = await _carteVitaleService.SaveCarteVitaleDossierAsync(dossierRecord);
            }
            return SavedDossier != null;
        }
        /// <summary>
        /// Single entry point for placing data in one of the three slots; null empties the slot.
        /// For ADRi, it just stores the data. For the dossier, it sets DState and registers the
        /// dossier with the conflict and family-payer services. For the card, it first searches the
        /// matching dossier, which comes back into this method for the dossier slot, then registers
        /// the card as principal if insured or payer. Default selection therefore runs for the
        /// nested call and again here. Returns false only on Aucune or an exception.
        /// </summary>
        public async Task<bool> SetDataAsync(DataClientViewModel dataVM, DataSelectionSource type)
        {
            if (type == DataSelectionSource.Aucune)
                return false;

            _logger?.Info(LogPrefix + " - SetDataAsync => Start...");

            try
            {
                if (dataVM != null)
                {
                    // Stamped first, so the slot's view model carries this comparer's mode and
                    // index before anything reads it.
                    dataVM.ComparerMode = ComparerMode;
                    dataVM.ComparerIndex = ComparerIndex;
                }
                _logger?.Info($"{LogPrefix} - SetDataAsync => Set des data pour {type}");
                switch (type)
                {
                    case DataSelectionSource.ADRi:
                        DonneesADRi = dataVM;
                        if (DonneesADRi != null)
                            DonneesADRi.NomSource = type;
                        break;
                    case DataSelectionSource.BasePatient:
                        DossierPatient = dataVM;
                        if (DossierPatient != null)
                        {
                            DossierPatient.NomSource = type;
                            DState = DossierState.IsOk;
                            // The conflict service learns which dossier this comparer index uses,
                            // and the family-payer service receives the dossier as a family
                            // member.
                            _dossierConflictSynchronisationService?.SetSelection(ComparerIndex, DossierPatient.IDDossier);
                            _famillePayeurService?.RegisterFamilyMember(DossierPatient);
                        }
                        else
                        {
                            DState = DossierState.NoDossierFound;
                        }

                        break;
                    case DataSelectionSource.CarteVitale:
                        CarteVitale = dataVM;
                        if (CarteVitale != null)
                        {
                            CarteVitale.NomSource = type;
                            // Awaited, so the dossier search is finished before the principal
                            // check and default selection below run.
                            await TryFindDossierPatientAsync();
                            if ((CarteVitale.EstAssure || CarteVitale.EstPayeur))
                                _famillePayeurService?.SetPrincipal(CarteVitale);
                        }
                        break;
                }

                _logger?.Info($"{LogPrefix} - SetDataAsync => Selection automatique des cases AMO/AMC");
                // With the card alone, every category is taken from the card, the address only
                // when it is not blank.
                if (DossierPatient == null && DonneesADRi == null && CarteVitale != null)
                {
                    CarteVitale.IsSelectedAMO = CarteVitale.IsSelectedAMC = true;
                    CarteVitale.IsSelectedIdentite = true;
                    if (!string.IsNullOrWhiteSpace(CarteVitale.Adresse))
                        CarteVitale.IsSelectedAdresse = true;
                }
                else
                {
                    if (CarteVitale != null)
                    {
                        // With more than one source, the card's AMO and AMC checkboxes are
                        // enabled.
                        if (!CarteVitale.IsAMOEnabled || !CarteVitale.IsAMCEnabled)
                        {
                            CarteVitale.IsAMOEnabled = CarteVitale.IsAMCEnabled = true;
                        }
                    }
                    // While a save is running, the reload of the saved dossier selects all its
                    // categories instead of running the default comparison.
                    if (!Saving)
                    {
                        SelectDefaultValues();
                    }
                    else if (type == DataSelectionSource.BasePatient && DossierPatient != null)
                    {
                        DossierPatient.IsSelectedAMO = DossierPatient.IsSelectedAMC = true;
                        DossierPatient.IsSelectedIdentite = true;
                        if (!string.IsNullOrWhiteSpace(DossierPatient.Adresse))
                            DossierPatient.IsSelectedAdresse = true;
                    }
                }

                // A changed patient file is loaded in Cyvelix only for the comparer currently
                // shown.
                if (type == DataSelectionSource.BasePatient && IsSelected)
                {
                    _logger?.Info(LogPrefix + " - SetDataAsync => Dossier patient modifié, chargement de la fiche dans Cyvelix.");
                    MessengerInstance.Send(new NotificationMessage(MvvmMessengerHelper.LOAD_IN_CYVELIX));
                }
            }
            catch (Exception p_ex)
            {
                _logger?.Error(LogPrefix + " - SetDataAsync", p_ex);
                return false;
            }
            _logger?.Info(LogPrefix + " - SetDataAsync => OK");
            return true;
        }

        #region Partie Sélection des données

        /// <summary>
        /// True when identities differ. It starts true and is recomputed only while a dossier is
        /// loaded; ShowAdresse and ShowAMC below follow the same rule for address and AMC.
        /// </summary>
        private bool _ShowIdentite = true;
        public bool ShowIdentite
        {
            get
            {
                return _ShowIdentite;
            }
            set
            {
                Set(ref _ShowIdentite, value);
            }
        }

        private bool _ShowAdresse = true;
        public bool ShowAdresse
        {
            get
            {
                return _ShowAdresse;
            }
            set
            {
                Set(ref _ShowAdresse, value);
            }
        }

        private bool _ShowAMC = true;
        public bool ShowAMC
        {
            get
            {
                return _ShowAMC;
            }
            set
            {
                Set(ref _ShowAMC, value);
            }
        }

        /// <summary>
        /// -1 until CompareAMO runs, then a mask of the AMOComparePart values that differ, or 0
        /// when all agree. Since -1 is non-zero, it counts as a difference before the first
        /// comparison.
        /// </summary>
        private int _AMOCompareResult = -1;
        public int AMOCompareResult
        {
            get
            {
                return _AMOCompareResult;
            }
            set
            {
                Set(ref _AMOCompareResult, value);
            }
        }

        public bool SomethingDifferent
        {
            get
            {
                // With a dossier loaded, SomethingDifferent and EverythingIsOk are exact
                // opposites; without one, both are false.
                return ((DossierPatient != null) && (ShowIdentite || ShowAdresse || ShowAMC || AMOCompareResult != 0));
            }
        }

        public bool EverythingIsOk
        {
            get
            {
                return ((DossierPatient != null) && !ShowIdentite && !ShowAdresse && !ShowAMC && AMOCompareResult == 0);
            }
        }

        #region AMC Properties



        private DataSelectionSource _ChoixAMO = DataSelectionSource.Aucune;
        private DataSelectionSource _ChoixAMC = DataSelectionSource.Aucune;

        /// <summary>
        /// Every assignment raises the two derived selection flags, even when the value did not
        /// change; the other Choix* setters do the same.
        /// </summary>
        public DataSelectionSource ChoixAMO
        {
            get
            {
                return _ChoixAMO;
            }
            set
            {
                Set(ref _ChoixAMO, value);

                RaisePropertyChanged(() => SomeDataSelected);
                RaisePropertyChanged(() => SomeNewDataSelected);
            }
        }

        public DataSelectionSource ChoixAMC
        {
            get
            {
                return _ChoixAMC;
            }
            set
            {
                Set(ref _ChoixAMC, value);

                RaisePropertyChanged(() => SomeDataSelected);
                RaisePropertyChanged(() => SomeNewDataSelected);
            }
        }

        #endregion AMC Properties

        #region Coordonnées Properties

        private DataSelectionSource _ChoixCoordonnees = DataSelectionSource.Aucune;

        public DataSelectionSource ChoixCoordonnees
        {
            get
            {
                return _ChoixCoordonnees;
            }
            set
            {
                Set(ref _ChoixCoordonnees, value);

                RaisePropertyChanged(() => SomeDataSelected);
                RaisePropertyChanged(() => SomeNewDataSelected);
            }
        }

        #endregion Coordonnées Properties

        #region Identité Properties

        private DataSelectionSource _ChoixIdentite = DataSelectionSource.Aucune;

        public DataSelectionSource ChoixIdentite
        {
            get
            {
                return _ChoixIdentite;
            }
            set
            {
                Set(ref _ChoixIdentite, value);

                RaisePropertyChanged(() => SomeDataSelected);
                RaisePropertyChanged(() => SomeNewDataSelected);
            }
        }

        #endregion Identité Properties

        /// <summary>
        /// True when any category has a chosen source.
        /// </summary>
        public bool SomeDataSelected => (ChoixIdentite != DataSelectionSource.Aucune || ChoixCoordonnees != DataSelectionSource.Aucune || ChoixAMC != DataSelectionSource.Aucune || ChoixAMO != DataSelectionSource.Aucune);

        /// <summary>
        /// True when at least one category comes from a source other than the dossier.
        /// </summary>
        public bool SomeNewDataSelected => ((ChoixIdentite != DataSelectionSource.Aucune && ChoixIdentite != DataSelectionSource.BasePatient)
                                          || (ChoixCoordonnees != DataSelectionSource.Aucune && ChoixCoordonnees != DataSelectionSource.BasePatient)
                                          || (ChoixAMC != DataSelectionSource.Aucune && ChoixAMC != DataSelectionSource.BasePatient)
                                          || (ChoixAMO != DataSelectionSource.Aucune && ChoixAMO != DataSelectionSource.BasePatient));


        /// <summary>
        /// True in Automatique mode, in Cible mode when the card's AMO is not open, and in any mode
        /// when no card is loaded. Example: Manuel mode with no card gives true.
        /// </summary>
        private bool AutoADRiRequest => ADRiMode == CarteVitaleViewModel.ADRiMode.Automatique
                                   || (ADRiMode == CarteVitaleViewModel.ADRiMode.Cible && !(CarteVitale is null) && !CarteVitale.IsAMOOpen)
                                   || CarteVitale is null;

        #region Comparaison des données

        #region Comparaison DAT Carte Vitale, ADRI et Dossier Patient si AMO

        /// <summary>
        /// Recomputes the AMO mask from zero, one part at a time. If an exception stops the loop,
        /// the bits found so far remain.
        /// </summary>
        private void CompareAMO()
        {
            AMOCompareResult = 0;


            try
            {
                foreach (AMOComparePart value in Enum.GetValues(typeof(AMOComparePart)))
                {
                    _logger?.Info($"{LogPrefix} - CompareAMO => Comparaison : {value}");
                    var result = CompareAMOElement(value);
                    // CompareAMOElement returns 0 or the part's own value, so OR-ing sets exactly
                    // that part's bit.
                    AMOCompareResult |= result;


                    if ((AMOCompareResult & (int)value) != 0)
                    {
                        _logger?.Info($"{LogPrefix} - CompareAMO => différence détectée : {value}");
                    }
                    else
                    {
                        _logger?.Info($"{LogPrefix} - CompareAMO => {value} : aucune différence");
                    }

                }

            }
            catch (Exception ex)
            {
                _logger?.Error(LogPrefix + " - CompareAMO", ex);
            }

            if (AMOCompareResult == 0)
            {
                _logger?.Info(LogPrefix + " - CompareAMO => aucune différence détectée");
                return;
            }
            _logger?.Info($"{LogPrefix} - CompareAMO => resultat : {AMOCompareResult}");
        }

        /// <summary>
        /// Returns the part's value when the present sources disagree on it, 0 otherwise. Maternite
        /// differs if either the start or the end date differs. Missing sources are passed as null
        /// and ignored.
        /// </summary>
        private int CompareAMOElement(AMOComparePart part)
        {
            bool resp;
            switch (part)
            {
                case AMOComparePart.ALD:
                    if (CompareBoolElements(CarteVitale?.IsALD, DossierPatient?.IsALD, DonneesADRi?.IsALD) == 0)
                        return 0;
                    break;
                case AMOComparePart.AMO:
                    if (CompareBoolElements(CarteVitale?.IsAMOOpen, DossierPatient?.IsAMOOpen, DonneesADRi?.IsAMOOpen) == 0)
                        return 0;
                    break;
                case AMOComparePart.AT:
                    if (CompareStrElements(CarteVitale?.ATStr, DossierPatient?.ATStr, DonneesADRi?.ATStr) == 0)
                        return 0;
                    break;
                case AMOComparePart.Caisse:
                    if (CompareStrElements(CarteVitale?.Caisse, DossierPatient?.Caisse, DonneesADRi?.Caisse) == 0)
                        return 0;
                    break;
                case AMOComparePart.Centre:
                    if (CompareStrElements(CarteVitale?.Centre, DossierPatient?.Centre, DonneesADRi?.Centre) == 0)
                        return 0;
                    break;
                case AMOComparePart.DateNaissance:
                    if (CompareDateElements(CarteVitale?.DateNaissance.Date, DossierPatient?.DateNaissance.Date, DonneesADRi?.DateNaissance.Date) == 0)
                        return 0;
                    break;
                case AMOComparePart.FSV:
                    if (CompareBoolElements(CarteVitale?.IsFSV, DossierPatient?.IsFSV, DonneesADRi?.IsFSV) == 0)
                        return 0;
                    break;
                case AMOComparePart.Maternite:
                    resp = CompareDateElements(CarteVitale?.MaterDateDebut, DossierPatient?.MaterDateDebut, DonneesADRi?.MaterDateDebut) != 0;
                    resp |= CompareDateElements(CarteVitale?.MaterDateFin, DossierPatient?.MaterDateFin, DonneesADRi?.MaterDateFin) != 0;
                    if (!resp)
                        return 0;
                    break;
                case AMOComparePart.NumSS:
                    if (CompareStrElements(CarteVitale?.NumeroSS, DossierPatient?.NumeroSS, DonneesADRi?.NumeroSS) == 0)
                        return 0;
                    break;
                case AMOComparePart.CodeService:
                    if (CompareStrElements(CarteVitale?.CodeService, DossierPatient?.CodeService, DonneesADRi?.CodeService) == 0)
                        return 0;
                    break;
                default:
                    return 0;
            }
            return (int)part;
        }

        #endregion Comparaison DAT Carte Vitale, ADRI et Dossier Patient si AMO

        #region Methodes de comparaison

        /// <summary>
        /// Pairwise check of three values, where null means absent and is skipped; values are
        /// trimmed and compared case-sensitively. Any disagreeing pair gives 1. Examples: "A ",
        /// "A", null give 0; "a", "A" give 1; a single non-null value gives 0. An empty string is
        /// not null and takes part.
        /// </summary>
        private int CompareStrElements(string e1, string e2, string e3)
        {
            if ((e1 == null || e2 == null || string.Compare(e1.Trim(), e2.Trim()) == 0)
                && (e1 == null || e3 == null || string.Compare(e1.Trim(), e3.Trim()) == 0)
                && (e2 == null || e3 == null || string.Compare(e2.Trim(), e3.Trim()) == 0))
                return 0;
            return 1;
        }

        /// <summary>
        /// Same pairwise rule for nullable booleans: a missing value never causes a difference.
        /// </summary>
        private int CompareBoolElements(bool? b1, bool? b2, bool? b3)
        {
            if ((!b1.HasValue || !b2.HasValue || b1.Value == b2.Value)
                && (!b1.HasValue || !b3.HasValue || b1.Value == b3.Value)
                && (!b2.HasValue || !b3.HasValue || b2.Value == b3.Value))
                return 0;
            return 1;
        }

        /// <summary>
        /// Same rule for dates, compared to the tick; callers pass .Date where only the day
        /// matters.
        /// </summary>
        private int CompareDateElements(DateTime? d1, DateTime? d2, DateTime? d3)
        {
            if ((!d1.HasValue || !d2.HasValue || DateTime.Compare(d1.Value, d2.Value) == 0)
                && (!d1.HasValue || !d3.HasValue || DateTime.Compare(d1.Value, d3.Value) == 0)
                && (!d2.HasValue || !d3.HasValue || DateTime.Compare(d2.Value, d3.Value) == 0))
                return 0;
            return 1;
        }

        #endregion Methodes de comparaison

        #region Comparaison AMC
        /// <summary>
        /// AMC differs when the open states disagree. When they agree, the rights strings are
        /// compared after trimming.
        /// </summary>
        private void CompareAMC()
        {
            bool? carteIsAMC = CarteVitale?.IsAMCOpen;
            bool? dossierIsAMC = DossierPatient?.IsAMCOpen;
            bool? adriIsAMC = DonneesADRi?.IsAMCOpen;

            ShowAMC = CompareBoolElements(carteIsAMC, dossierIsAMC, adriIsAMC) != 0;

            if (!ShowAMC)
            {
                string carteDroitsAMC = CarteVitale?.DroitsAMC.Trim();
                string dossierDroitsAMC = DossierPatient?.DroitsAMC.Trim();
                string adriDroitsAMC = DonneesADRi?.DroitsAMC.Trim();
                ShowAMC = CompareStrElements(carteDroitsAMC, dossierDroitsAMC, adriDroitsAMC) != 0;
            }
            _logger?.Info($"{LogPrefix} - CompareAMC => différences : {ShowAMC}");
        }

        #endregion Comparaison AMC

        #region Comparaison Adresse

        /// <summary>
        /// Whole address strings are compared, line breaks included, trimmed only at both ends, and
        /// case-sensitively.
        /// </summary>
        private void CompareAdresse()
        {
            string carteVitaleAdresse = CarteVitale?.Adresse;
            string dossierAdresse = DossierPatient?.Adresse;
            string adriAdresse = DonneesADRi?.Adresse;
            ShowAdresse = CompareStrElements(carteVitaleAdresse, dossierAdresse, adriAdresse) != 0;
            _logger?.Info($"{LogPrefix} - CompareAdresse => différences : {ShowAdresse}");
        }
        #endregion Comparaison Adresse


        /// <summary>
        /// Méthode de comparaison des identités des données sources (CV, ADRi, BD)
        /// </summary>
        private void CompareIdentite()
        {
            // Names are lower-cased and trimmed before comparison, so unlike the address, case
            // does not count. Example: "ABC Def" and "abc def" are equal.
            string carteVitaleIdentite = CarteVitale != null ? (CarteVitale.Nom.ToLowerInvariant().Trim() + " " + CarteVitale.Prenom.ToLowerInvariant().Trim()) : null;
            string dossierIdentite = DossierPatient != null ? (DossierPatient.Nom.ToLowerInvariant().Trim() + " " + DossierPatient.Prenom.ToLowerInvariant().Trim()) : null;
            string adriIdentite = DonneesADRi != null ? (DonneesADRi.Nom.ToLowerInvariant().Trim() + " " + DonneesADRi.Prenom.ToLowerInvariant().Trim()) : null;
            ShowIdentite = CompareStrElements(carteVitaleIdentite, dossierIdentite, adriIdentite) != 0;
            _logger?.Info($"{LogPrefix} - CompareIdentite => différences : {ShowIdentite}");
        }

        #region DMP METHODS

        /// <summary>
        /// Replaces the DMP view model with one converted from this comparer and refreshes it with
        /// the given cancellation source. The field is written directly, so no PropertyChanged is
        /// raised for DMPVM.
        /// </summary>
        public async Task TryFindDMP(System.Threading.CancellationTokenSource cancelToken)
        {
            _dmpVm = (DMPViewModel)this;
            if(_dmpVm != null)
                await _dmpVm.RefreshDMP(cancelToken);
        }

        #endregion DMP METHODS

        #endregion Comparaison des données

        /// <summary>
        /// Handler for the family-payer service's selection event, to which every comparer
        /// subscribes in its constructor. The dossier is marked as payer only when both the
        /// comparer index and the dossier id match the event; any other loaded dossier has the mark
        /// cleared.
        /// </summary>
        private void SelectPayeur(int comparerIndex, int dossierId)
        {
            if (DossierPatient != null)
                DossierPatient.EstPayeur = ComparerIndex == comparerIndex && DossierPatient.IDDossier == dossierId;
        }

        #endregion Partie Sélection des données

    }
}
