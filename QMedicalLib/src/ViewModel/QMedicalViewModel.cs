/*
 * Backs the medical questionnaire screen for one patient: it loads, creates, edits, deletes, saves
 * and prints questionnaires for the patient set in PatientId, and talks to the view through bound
 * properties, commands and MVVM Light messages tagged with QMEDICAL_TOKEN or QMPARAM_TOKEN.
 * GetDataCommand fills ListeQM from both the legacy and the new questionnaire stores and, when
 * vidalhelper.dll loads, prepares EppPatient. Add and follow-up commands insert an unsaved item at
 * index 0 and switch to edit mode, and save or cancel leaves it. On save, EppPatient, the treating
 * doctor on Client2, the questionnaire and its separate medication and intolerance texts are
 * written in that order. Printing merges an embedded XAML template into a PDF and hands its path
 * to an external window through WM_COPYDATA.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using CaldelixNetDAL.CaldelixNetException;
using CaldelixNetDAL.Services.Abstract;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;

using JCFrameworkUILib.Helpers;
using JCFrameworkUILib.MessageBox;

using Cyvelix;
using CalbeVo;
using CalbeVo.Diagnostic;
using CalbeVo.File;
using PeltaTro.EntitiesV3;

using Microsoft.Win32;

using QMedicalLib.Messages;
using QMedicalLib.Models;

using Telerik.Windows.Documents.FormatProviders.Pdf;
using Telerik.Windows.Documents.FormatProviders.Xaml;
using Telerik.Windows.Documents.Model;

namespace QMedicalLib.ViewModel
{
    /// <summary>
    /// View model shared by the questionnaire window and its settings window. CabinetId and
    /// PatientId are expected to be set before GetDataCommand runs, because the custom questions
    /// and every store lookup are keyed on them.
    /// </summary>
    public class QMedicalViewModel : ViewModelBase
    {
        #region Private members

        /// <summary>
        /// Receives every error and info message that is also shown to the user.
        /// </summary>
        private readonly ILogManager _logger;
        /// <summary>
        /// Its Initialize result decides, in the constructor, whether the questionnaire files are
        /// prepared at all.
        /// </summary>
        private readonly IBtrieveService _caldelixService;
        private readonly IClientService _clientService;
        private readonly IClient2Service _client2Service;
        /// <summary>
        /// Store for the legacy questionnaire format; its file may be absent, so every use first
        /// checks GetInfoFile(1).
        /// </summary>
        private readonly IQMService _qmService;
        /// <summary>
        /// Store for the current questionnaire format, which the save, delete and cancel paths work
        /// with.
        /// </summary>
        private readonly INewQMService _newqmService;
        /// <summary>
        /// Store for the patient's physio-pathological state, used only when IsVidal is true.
        /// </summary>
        private readonly IEtatPhysioPathoService _eppService;
        /// <summary>
        /// Medication and intolerance texts are kept apart from the questionnaire record and joined
        /// to it by patient, date and number.
        /// </summary>
        private readonly IMedicamentQMService _mediQMService;
        private readonly IIntoleranceQMService _intolQMService;

        /// <summary>
        /// Setting it through PatientId also reloads _client and _client2.
        /// </summary>
        private uint _patientId;
        private ClientV3 _client;
        private Client2V3 _client2;
        private uint _cabinetId;
        private bool _isBusy;
        private bool _isUpdating;
        private bool _isDirty;
        private bool _isQMinListe;
        /// <summary>
        /// When true, printing produces a blank form that holds only the three configured questions
        /// and no patient data.
        /// </summary>
        private bool _isEmptyPrint;
        /// <summary>
        /// Holds legacy and new questionnaires together, newest first, so index 0 is the item that
        /// add, follow-up and cancel work on.
        /// </summary>
        private ObservableCollection<QMHeaderV3> _listeQM;
        private QMHeaderV3 _selectedQM;
        private EtatPhysioPathoV3 _eppPatient;
        /// <summary>
        /// Level shown in the hepatitis dialog; it runs one above EtatPhysioPathoV3.InsufHepatique,
        /// see SaveEppDatas.
        /// </summary>
        private byte _niveauHepatiteDialog;
        private bool _isMessageHepatite;
        /// <summary>
        /// Creatinine and clearance back each other: a positive creatinine can recompute the
        /// clearance, and a positive clearance resets the creatinine to 0.
        /// </summary>
        private int _creatinine;
        private int _clairance;
        private bool _isShowObsolete;
        private string _busyIndicatorText = "Chargement ...";
        /// <summary>
        /// Questions currently used for new questionnaires, read from the cabinet INI file.
        /// </summary>
        private string _question1 = string.Empty;
        private string _question2 = string.Empty;
        private string _question3 = string.Empty;
        /// <summary>
        /// Values edited in the settings window; they become _question1 to _question3 only after
        /// WriteCustomQuestion succeeds.
        /// </summary>
        private string _questionParam1 = string.Empty;
        private string _questionParam2 = string.Empty;
        private string _questionParam3 = string.Empty;
        /// <summary>
        /// Stays IntPtr.Zero until vidalhelper.dll has once loaded, so IsVidal retries the load on
        /// each read until it succeeds.
        /// </summary>
        private IntPtr _ptrVidalLibrary = IntPtr.Zero;

        private RelayCommand _getDataCommand;
        private RelayCommand _addQMCommand;
        private RelayCommand _updateQMCommand;
        private RelayCommand _suiviQMCommand;
        private RelayCommand _deleteQMCommand;
        private RelayCommand _saveQMCommand;
        private RelayCommand _cancelQMCommand;
        private RelayCommand _printQMCommand;
        private RelayCommand _saveParamCommand;
        private RelayCommand _dataChangedCommand;
        private RelayCommand _helpQMCommand;
        private RelayCommand<IntPtr> _medicamentCommand;
        private RelayCommand<IntPtr> _allergieCommand;

        #endregion

        #region Public members

        /// <summary>
        /// File name looked up by OnHelpQM in the program's pdf folder.
        /// </summary>
        public static readonly string HELP_PDF = "ManuelUtilisation_QuestionnaireMedical.pdf";

        #endregion

        #region Delegate and events

        /// <summary>
        /// Lets the host open a medication or allergy window for the patient on top of the given
        /// window handle; a true result makes the view model reload the matching text.
        /// </summary>
        public delegate bool ShowWindowEventHandler(uint patientId, IntPtr handle);
        public event ShowWindowEventHandler OnMedicamentPatientEventHandler;
        public event ShowWindowEventHandler OnAllergiePatientEventHandler;

        /// <summary>
        /// Lets the host return the patient's medication or allergy list as text; callers remove
        /// its tab characters before display or storage, except in OnShowMedicamentWindow and
        /// OnShowAllergieWindow.
        /// </summary>
        public delegate string GetListeEventHandler(uint patientId);
        public event GetListeEventHandler OnGetListeMedicamentsPatientEventHandler;
        public event GetListeEventHandler OnGetListeAllergiesPatientEventHandler;
        #endregion

        #region Accessors

        public readonly string TITLE_WINDOW = "Questionnaire médical";
        /// <summary>
        /// Messenger token for dialogs of the questionnaire window; QMPARAM_TOKEN plays the same
        /// part for the settings window.
        /// </summary>
        public readonly string QMEDICAL_TOKEN = "QMEDICAL";
        public readonly string QMPARAM_TOKEN = "QMPARAM";
        /// <summary>
        /// Key under the QMEDICAL section of julieprf.ini that stores IsShowObsolete as "O" or "N".
        /// </summary>
        public readonly string KEY_OBSOLETE = "ShowObsoleteQM";

        /// <summary>
        /// Passed as dwData of the WM_COPYDATA message in SendPdfToCyvelix.
        /// </summary>
        public readonly uint QMEDICAL_ID_COPYDATA = 0x6FF4;   // ID for send pdf file in cyvelix

        /// <summary>
        /// Id du patient sélectionné
        /// </summary>
        public uint PatientId
        {
            // A lookup error is shown as a dialog and leaves Client and Client2 as they were
            // before the new id was set.
            get => _patientId;
            set
            {
                _patientId = value;
                RaisePropertyChanged(() => PatientId);
                try
                {
                    // Reloaded on every set, even when the id is unchanged.
                    Client = _clientService.GetSingle(_patientId);
                    Client2 = _client2Service.GetSingle(_patientId);
                }
                catch (CaldelixNetException e)
                {
                    string msg = "Erreur btrieve sur la recherche du patient." + Environment.NewLine + e.Message;
                    _logger.Error(msg, e);
                    Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage(this, msg, TITLE_WINDOW, null),QMEDICAL_TOKEN);
                }
            }
        }

        /// <summary>
        /// Informations du patient sélectionné
        /// </summary>
        public ClientV3 Client
        {
            get => _client;
            set
            {
                _client = value;
                RaisePropertyChanged(() => Client);
            }
        }

        /// <summary>
        /// Informations secondaires du patient sélectionné
        /// </summary>
        public Client2V3 Client2
        {
            get => _client2;
            set
            {
                _client2 = value;
                RaisePropertyChanged(() => Client2);
            }
        }

        /// <summary>
        /// Id du cabinet en cours
        /// </summary>
        public uint CabinetId
        {
            get => _cabinetId;
            set
            {
                _cabinetId = value;
                RaisePropertyChanged(() => CabinetId);
            }
        }

        /// <summary>
        /// Patient en cours de chargement
        /// </summary>
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                _isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        public string BusyIndicatorText
        {
            get => _busyIndicatorText;
            set
            {
                _busyIndicatorText = value;
                RaisePropertyChanged(() => BusyIndicatorText);
            }
        }

        /// <summary>
        /// Mode consultation (inverse)
        /// </summary>
        public bool IsUpdating
        {
            get => _isUpdating;
            set
            {
                _isUpdating = value;
                RaisePropertyChanged(() => IsUpdating);
            }
        }

        /// <summary>
        /// Modifications en cours
        /// </summary>
        public bool IsDirty
        {
            // Set to true only by DataChangedCommand while IsUpdating is true; OnCancelQM asks for
            // confirmation only when it is true.
            get => _isDirty;
            set
            {
                _isDirty = value;
                RaisePropertyChanged(() => IsDirty);
            }
        }

        /// <summary>
        /// Recomputed after each load, delete, save and cancel from ListeQM.Count.
        /// </summary>
        public bool IsQMInListe
        {
            get => _isQMinListe;
            set
            {
                _isQMinListe = value;
                RaisePropertyChanged(() => IsQMInListe);
            }
        }

        /// <summary>
        /// Read by OnPrintQMAsync to choose between a blank form and the selected questionnaire.
        /// </summary>
        public bool IsEmptyPrint
        {
            get => _isEmptyPrint;
            set
            {
                _isEmptyPrint = value;
                RaisePropertyChanged(() => IsEmptyPrint);
            }
        }

        /// <summary>
        /// Liste de questionnait médicaux d'un patient
        /// </summary>
        public ObservableCollection<QMHeaderV3> ListeQM
        {
            get => _listeQM;
            set
            {
                _listeQM = value;
                RaisePropertyChanged(() => ListeQM);
            }
        }

        /// <summary>
        /// Splits the selection into OldSelectedQM for a legacy item, NewSelectedQM for a new one
        /// and PreviousNewSelectedQM for the questionnaire before it in a follow-up chain; all four
        /// notifications are raised here because the three derived properties raise none of their
        /// own.
        /// </summary>
        public QMHeaderV3 SelectedQM
        {
            get => _selectedQM;
            set
            {
                _selectedQM = value;
                // A null selection clears all three derived views.
                if (_selectedQM == null)
                {
                    NewSelectedQM = null;
                    PreviousNewSelectedQM = null;
                    OldSelectedQM = null;
                }
                else if (_selectedQM.IsNewQM)
                {
                    NewSelectedQM = (NewQMedicalV3)SelectedQM;
                    PreviousNewSelectedQM = null;
                    // recherche de la qm antérieure
                    if (NewSelectedQM.NumeroQM != NewSelectedQM.NumeroQMInitial && NewSelectedQM.NumeroQMInitial > 0)
                    {
                        // Takes the highest-numbered earlier follow-up of the same chain. Example:
                        // chain start 3 with follow-ups 5 and 7; selecting 7 gives 5.
                        PreviousNewSelectedQM = (NewQMedicalV3)ListeQM.Where(x => x.NumeroQMInitial == NewSelectedQM.NumeroQMInitial && x.NumeroQM < NewSelectedQM.NumeroQM).OrderByDescending(x => x.NumeroQM).FirstOrDefault();
                        // Selecting 5 in that example finds no earlier follow-up, since 3 has
                        // NumeroQMInitial 0, so the chain start itself, number 3, is used.
                        if (PreviousNewSelectedQM == null)
                        {
                            PreviousNewSelectedQM = (NewQMedicalV3)ListeQM.Where(x => x.NumeroQM == NewSelectedQM.NumeroQMInitial).FirstOrDefault();
                        }
                    }

                    OldSelectedQM = null;
                }
                else
                {
                    NewSelectedQM = null;
                    PreviousNewSelectedQM = null;
                    OldSelectedQM = (QMedicalV3)SelectedQM;
                }
                RaisePropertyChanged(() => SelectedQM);
                RaisePropertyChanged(() => NewSelectedQM);
                RaisePropertyChanged(() => PreviousNewSelectedQM);
                RaisePropertyChanged(() => OldSelectedQM);
            }
        }

        /// <summary>
        /// Set only through SelectedQM, which raises its change notification.
        /// </summary>
        public QMedicalV3 OldSelectedQM { get; set; }

        public NewQMedicalV3 NewSelectedQM { get; set; }

        public NewQMedicalV3 PreviousNewSelectedQM { get; set; }

        /// <summary>
        /// Read-only text built on each read from the host's medication list with tab characters
        /// removed; empty when no handler is attached or the list is blank.
        /// </summary>
        public string OldQMMedicaments
        {
            get
            {
                char separator = '\t';
                string meds = OnGetListeMedicamentsPatientEventHandler?.Invoke(PatientId);
                if (!string.IsNullOrWhiteSpace(meds))
                {
                    return meds.Replace(separator.ToString(), "");
                }
                return "";
            }
        }

        /// <summary>
        /// Same rule as OldQMMedicaments, applied to the host's allergy list.
        /// </summary>
        public string OldQMAllergies
        {
            get
            {
                char separator = '\t';
                string meds = OnGetListeAllergiesPatientEventHandler?.Invoke(PatientId);
                if (!string.IsNullOrWhiteSpace(meds))
                {
                    return meds.Replace(separator.ToString(), "");
                }
                return "";
            }
        }

        /// <summary>
        /// Question 1 (libre) du questionnaire médical
        /// </summary>
        public string Question1
        {
            get => _question1;
            set
            {
                _question1 = value;
                RaisePropertyChanged(() => Question1);
            }
        }

        /// <summary>
        /// Question 2 (libre) du questionnaire médical
        /// </summary>
        public string Question2
        {
            get => _question2;
            set
            {
                _question2 = value;
                RaisePropertyChanged(() => Question2);
            }
        }

        /// <summary>
        /// Question 3 (libre) du questionnaire médical
        /// </summary>
        public string Question3
        {
            get => _question3;
            set
            {
                _question3 = value;
                RaisePropertyChanged(() => Question3);
            }
        }

        /// <summary>
        /// Question 1 dans le passé
        /// </summary>
        public string Question1Param
        {
            get => _questionParam1;
            set
            {
                _questionParam1 = value;
                RaisePropertyChanged(() => Question1Param);
            }
        }

        /// <summary>
        /// Question 2 dans le passé
        /// </summary>
        public string Question2Param
        {
            get => _questionParam2;
            set
            {
                _questionParam2 = value;
                RaisePropertyChanged(() => Question2Param);
            }
        }

        /// <summary>
        /// Question 3 dans le passé
        /// </summary>
        public string Question3Param
        {
            get => _questionParam3;
            set
            {
                _questionParam3 = value;
                RaisePropertyChanged(() => Question3Param);
            }
        }

        /// <summary>
        /// Etat physio-patho du patient (pour le synchroniser avec Vidal)
        /// </summary>
        public EtatPhysioPathoV3 EppPatient
        {
            get => _eppPatient;
            set
            {
                _eppPatient = value;
                RaisePropertyChanged(() => EppPatient);
            }
        }

        public byte NiveauHepatiteDialog
        {
            get => _niveauHepatiteDialog;
            set
            {
                _niveauHepatiteDialog = value;
                RaisePropertyChanged(() => NiveauHepatiteDialog);
            }
        }

        public bool IsMessageHepatite
        {
            get => _isMessageHepatite;
            set
            {
                _isMessageHepatite = value;
                RaisePropertyChanged(() => IsMessageHepatite);
            }
        }

        /// <summary>
        /// Setting a positive creatinine recomputes the clearance when the patient's birth date,
        /// EppPatient and Client are known; otherwise the previous clearance is kept.
        /// </summary>
        public int Creatinine
        {
            get => _creatinine;
            set
            {
                _creatinine = value;

                if (_creatinine > 0 && Client != null && EppPatient != null && Client.DateNaissance != DateTime.MinValue)
                {
                    // Age in whole years: the year difference is reduced by one when this year's
                    // birthday has not come yet. Example: born on 15 June, on 10 June the month
                    // matches and 10 < 15, so 1 is subtracted.
                    int age = DateTime.Now.Year - Client.DateNaissance.Year -
                        (DateTime.Now.Month >= Client.DateNaissance.Month ? (DateTime.Now.Month == Client.DateNaissance.Month ? (DateTime.Now.Day >= Client.DateNaissance.Day ? 0 : 1) : 0) : 1);

                    if (EppPatient.Sexe != 'F')
                    {
                        // PoidsGramme is weight times 100, so dividing by 100.0 gives kilograms.
                        // Example: PoidsGramme 7000, age 40, creatinine 100, not 'F': 1.23 × 70 ×
                        // 100 / 100 = 86.1, stored as 86.
                        _clairance = (int)(1.23 * EppPatient.PoidsGramme / 100.0d * (140.0d - age) / _creatinine);
                    }
                    else
                    {
                        // The factor is 1.04 when Sexe is 'F'. With the same numbers the result is
                        // 72.8, stored as 72.
                        _clairance = (int)(1.04 * EppPatient.PoidsGramme / 100.0d * (140.0d - age) / _creatinine);
                    }
                }

                RaisePropertyChanged(() => Creatinine);
                RaisePropertyChanged(() => Clairance);
            }
        }

        public int Clairance
        {
            get => _clairance;
            // Writes the field directly, so setting a clearance never recomputes anything; a
            // positive value clears the creatinine instead.
            set
            {
                _clairance = value;
                if (_clairance > 0)
                {
                    _creatinine = 0;
                }

                RaisePropertyChanged(() => Clairance);
                RaisePropertyChanged(() => Creatinine);
            }
        }

        /// <summary>
        /// Tells whether vidalhelper.dll can be loaded. The module is freed at once, but the handle
        /// value is kept as a non-zero flag, so after the first success no further load is
        /// attempted.
        /// </summary>
        public bool IsVidal
        {
            get
            {
                if (_ptrVidalLibrary == IntPtr.Zero)
                {
                    _ptrVidalLibrary = LoadLibrary("vidalhelper.dll");
                    FreeLibrary(_ptrVidalLibrary);
                }
                return _ptrVidalLibrary != IntPtr.Zero;
            }
        }

        /// <summary>
        /// Paramètre d'affichage des questionnaires obsolètes
        /// </summary>
        public bool IsShowObsolete
        {
            // Saved to julieprf.ini by OnSaveParam.
            get => _isShowObsolete;
            set
            {
                _isShowObsolete = value;
                RaisePropertyChanged(() => IsShowObsolete);
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Runs the load on a pool thread. OnGetDataAsync is async void, so the task ends at its
        /// first await rather than when loading finishes; IsBusy tracks the real end.
        /// </summary>
        public ICommand GetDataCommand => _getDataCommand ?? (_getDataCommand = new RelayCommand(async () => { 
            await Task.Run(() => 
            { 
                OnGetDataAsync(); 
            }).ConfigureAwait(false); 
        }));

        public ICommand AddQMCommand => _addQMCommand ?? (_addQMCommand = new RelayCommand(() => { OnAddQM(); }));

        public ICommand UpdateQMCommand => _updateQMCommand ?? (_updateQMCommand = new RelayCommand(() => { OnUpdateQM(); }));

        public ICommand SuiviQMCommand => _suiviQMCommand ?? (_suiviQMCommand = new RelayCommand(() => { OnSuiviQM(); }));

        public ICommand DeleteQMCommand => _deleteQMCommand ?? (_deleteQMCommand = new RelayCommand(() => { OnDeleteQM(); }));

        public ICommand SaveQMCommand => _saveQMCommand ?? (_saveQMCommand = new RelayCommand(() => { OnSaveQM(); }));

        public ICommand CancelQMCommand => _cancelQMCommand ?? (_cancelQMCommand = new RelayCommand(() => { OnCancelQM(); }));

        public ICommand PrintQMCommand => _printQMCommand ?? (_printQMCommand = new RelayCommand(async () => {
            await Task.Run(() =>
            {
                OnPrintQMAsync();
            }).ConfigureAwait(false);
        }));
        
        public ICommand SaveParamCommand => _saveParamCommand ?? (_saveParamCommand = new RelayCommand(() => { OnSaveParam(); }));

        /// <summary>
        /// Edits made outside edit mode are not recorded as changes.
        /// </summary>
        public ICommand DataChangedCommand => _dataChangedCommand ?? (_dataChangedCommand = new RelayCommand(() => { if(IsUpdating) IsDirty = true; }));

        public ICommand HelpQMCommand => _helpQMCommand ?? (_helpQMCommand = new RelayCommand(() => { OnHelpQM(); }));

        /// <summary>
        /// The command parameter is the window handle passed on to the host as parent of the
        /// medication window.
        /// </summary>
        public ICommand MedicamentCommand => _medicamentCommand ?? (_medicamentCommand = new RelayCommand<IntPtr>((x) => { OnShowMedicamentWindow(x); }));

        public ICommand AllergieCommand => _allergieCommand ?? (_allergieCommand = new RelayCommand<IntPtr>((x) => { OnShowAllergieWindow(x); }));

        #endregion

        /// <summary>
        /// All services are stored before any is used, because the store setup below goes through
        /// them.
        /// </summary>
        public QMedicalViewModel(IBtrieveService caldelixSrv
            , IClientService clientService
            , IClient2Service client2Service
            , IQMService qmService
            , INewQMService newqmService
            , ILogManager logger
            , IEtatPhysioPathoService eppService
            , IMedicamentQMService mediQMService
            , IIntoleranceQMService intolQMService)
        {
            _caldelixService = caldelixSrv;
            _clientService = clientService;
            _client2Service = client2Service;
            _qmService = qmService;
            _newqmService = newqmService;
            _logger = logger;
            _eppService = eppService;
            _mediQMService = mediQMService;
            _intolQMService = intolQMService;

            // If Initialize returns false, neither questionnaire file is prepared here.
            if (_caldelixService.Initialize())
            {
                // qmedical.caldelix in final version
                if (_qmService.GetInfoFile(1) != null)
                {
                    // index unique
                    _qmService.CreateIndexUnqiue();
                }

                // newqmedical.caldelix in test version (without storing in srcPatient.caldelix)
                _newqmService.CreateFileNewQM();
            }
        }

        #region Private Method

        /// <summary>
        /// Loads the custom questions, the questionnaire list and, when vidalhelper.dll is
        /// available, the physio-pathological state, then selects the newest questionnaire. Any
        /// exception is logged and shown as an error dialog, and IsBusy is cleared in both cases.
        /// </summary>
        private async void OnGetDataAsync()
        {
            IsBusy = true;
            BusyIndicatorText = "Chargement ...";

            try
            {
            await Task.Run(() =>
            { 
                ReadCustomQuestion();
                GetPatientQM();
                // Cleared first so that, without vidalhelper.dll, no earlier patient's state stays
                // attached.
                EppPatient = null;
                if (IsVidal)
                {
                    EppPatient = _eppService.GetSingle(PatientId);
                    if (EppPatient == null)
                    {
                        // A placeholder with NumeroPatient 0 makes SaveEppDatas add a record
                        // instead of updating one.
                        EppPatient = new EtatPhysioPathoV3()
                        {
                            NumeroPatient = 0, // no save need because the same datas are been saved in NewQM (synchro VIDAL)
                            Taille = 0,
                            Poids = 0
                        };

                        // calcul du sexe du patient
                        if (Client != null)
                        {
                            // Sex is guessed from the civility text by its second character: 'm'
                            // or 'l' gives 'F', '.' or 'r' gives 'M'.
                            if (Client.EtatCivil != null
                                && Client.EtatCivil.Civilite.Length > 1
                                && (Client.EtatCivil.Civilite.ToLower()[1] == 'm' || Client.EtatCivil.Civilite.ToLower()[1] == 'l'))
                            {
                                EppPatient.Sexe = 'F';
                            }
                            else if (Client.EtatCivil != null
                                && Client.EtatCivil.Civilite.Length > 1
                                && (Client.EtatCivil.Civilite.ToLower()[1] == '.' || Client.EtatCivil.Civilite.ToLower()[1] == 'r'))
                            {
                                EppPatient.Sexe = 'M';
                            }
                            else if (!string.IsNullOrWhiteSpace(Client.NumeroSS)
                                && Client.NumeroSS.Length > 0
                                && (Client.NumeroSS[0] == '2' || Client.NumeroSS[0] == '4' || Client.NumeroSS[0] == '8'))
                            {
                                EppPatient.Sexe = 'F';
                            }
                            else
                            {
                                EppPatient.Sexe = 'M';
                            }
                        }
                        else
                        {
                            EppPatient.Sexe = 'M';
                        }
                    }
                }

                // Selects the first item, which GetPatientQM sorted newest first.
                if (ListeQM.Count > 0)
                {
                    SelectedQM = ListeQM[0];
                }
                else
                {
                    SelectedQM = null;
                }
            });
            }
            catch (Exception e)
            {
                string msg = "Erreur sur le chargement des questionnaires médicaux du patient." + Environment.NewLine + e.Message;
                _logger.Error(msg, e);
                Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage(this, msg, TITLE_WINDOW, null), QMEDICAL_TOKEN);
            }
            
            IsBusy = false;
        }

        /// <summary>
        /// Creates an unsaved standard questionnaire (Type 1) at the top of the list and enters
        /// edit mode. The number is the highest of the patient's new questionnaires plus one; only
        /// when there are none is the legacy store checked, and 1 is the fallback. Example: new
        /// numbers 2 and 5 give 6.
        /// </summary>
        private void OnAddQM()
        {
            uint numberQM = 1; // always > 0
            List<NewQMedicalV3> lnq = _newqmService.GetAllPatientNewQM(PatientId);

            if (lnq == null || lnq.Count == 0)
            {
                // see if qmedical.caldelix still exists
                if (_qmService.GetInfoFile(1) != null)
                {
                    List<QMedicalV3> listeQM = _qmService.GetAllPatientQM(PatientId);
                    if (listeQM != null && listeQM.Count > 0)
                    {
                        numberQM = listeQM.Max(x => x.NumeroQM) + 1;
                    }
                }
            }
            else
            {
                numberQM = lnq.Max(x => x.NumeroQM) + 1;
            }

            var newQMedical = new NewQMedicalV3()
            {
                NumeroCabinet = (ushort)CabinetId,
                NumeroPatient = (int)PatientId,
                NumeroQM = numberQM,
                DateEnregistrement = DateTime.Now,
                DateInitial = DateTime.MinValue,
                NumeroQMInitial = 0,
                Type = 1,  // standard

                // We load the questions of the constructor
                Question1 = Question1,
                Question2 = Question2,
                Question3 = Question3,
            };

            // Height is copied as is, and weight is turned into kilograms by dividing PoidsGramme
            // by 100.
            if (EppPatient != null)
            {
                newQMedical.Taille = EppPatient.Taille;
                newQMedical.Poids = (short)(EppPatient.PoidsGramme / 100);
            }

            string temp = string.Empty;
            char separator = '\t';
            // Prefilled from the host's current lists with tab characters removed; a null handler
            // or a blank list gives an empty text.
            temp = OnGetListeMedicamentsPatientEventHandler?.Invoke(PatientId);
            newQMedical.PriseMedicamentsTexte = string.IsNullOrWhiteSpace(temp) ? "" : temp.Replace(separator.ToString(), "");

            temp = OnGetListeAllergiesPatientEventHandler?.Invoke(PatientId);
            newQMedical.AllergieMedicamentsTexte = string.IsNullOrWhiteSpace(temp) ? "" : temp.Replace(separator.ToString(), "");

            // MedecinTraitant is set to 1 only when the patient's care pathway names a treating
            // doctor with at least a last or first name.
            if (Client2 != null && Client2.ParcoursDeSoin != null && Client2.ParcoursDeSoin.MedecinTraitant != null && (!string.IsNullOrWhiteSpace(Client2.ParcoursDeSoin.MedecinTraitant.Nom) || !string.IsNullOrWhiteSpace(Client2.ParcoursDeSoin.MedecinTraitant.Prenom)))
            {
                newQMedical.MedecinTraitant = 1;
                newQMedical.NomMedecinTraitantTexte = Client2.ParcoursDeSoin.MedecinTraitant.Nom;
                newQMedical.PrenomMedecinTraitantTexte = Client2.ParcoursDeSoin.MedecinTraitant.Prenom;
            }

            // Index 0 is where OnCancelQM looks for an unsaved item to remove.
            ListeQM.Insert(0, newQMedical);

            SelectedQM = ListeQM[0];

            IsUpdating = true;
            IsDirty = false;
        }

        private void OnUpdateQM()
        {
            IsUpdating = true;
            IsDirty = false;
        }

        /// <summary>
        /// Creates a follow-up (Type 2) of the selected new questionnaire and enters edit mode. It
        /// uses the same numbering rule as OnAddQM and needs NewSelectedQM to be non-null.
        /// </summary>
        private void OnSuiviQM()
        {
            uint numberQM = 1; // always > 0
            List<NewQMedicalV3> lnq = _newqmService.GetAllPatientNewQM(PatientId);

            if (lnq == null || lnq.Count == 0)
            {
                // see if qmedical.caldelix still exists
                if (_qmService.GetInfoFile(1) != null)
                {
                    List<QMedicalV3> listeQM = _qmService.GetAllPatientQM(PatientId);
                    if (listeQM != null && listeQM.Count > 0)
                    {
                        numberQM = listeQM.Max(x => x.NumeroQM) + 1;
                    }
                }
            }
            else
            {
                numberQM = lnq.Max(x => x.NumeroQM) + 1;
            }
            
            // Clone selected qm
            var newQMedical = new NewQMedicalV3(NewSelectedQM)
            {
                IsEnregistre = 0,
                NumeroQM = numberQM,
                DateEnregistrement = DateTime.Now,
                DateInitial = ((NewSelectedQM.Type == 1) ? NewSelectedQM.DateEnregistrement : NewSelectedQM.DateInitial),
                NumeroQMInitial = ((NewSelectedQM.Type == 1) ? NewSelectedQM.NumeroQM : NewSelectedQM.NumeroQMInitial),
                Type = 2,  // suivi
            };

            // When the configured question has changed since the cloned questionnaire, the new
            // text is used and the old answer is cleared so that it does not appear under the
            // wrong question.
            if (NewSelectedQM.Question1 != Question1)
            {
                newQMedical.Question1 = Question1;
                newQMedical.Reponse1 = string.Empty;
            }

            if (NewSelectedQM.Question2 != Question2)
            {
                newQMedical.Question2 = Question2;
                newQMedical.Reponse2 = string.Empty;
            }

            if (NewSelectedQM.Question3 != Question3)
            {
                newQMedical.Question3 = Question3;
                newQMedical.Reponse3 = string.Empty;
            }

            ListeQM.Insert(0, newQMedical);
            SelectedQM = ListeQM[0];

            IsUpdating = true;
            IsDirty = false;
        }

        /// <summary>
        /// Asks for confirmation and, on Yes, marks the selection as deleted through the store
        /// matching its format; records are kept with IsSupprime set, and GetPatientQM filters them
        /// out.
        /// </summary>
        private void OnDeleteQM()
        {
            if (SelectedQM == null)
            {
                return;
            }

            string message = "Confirmez-vous la suppression de ce questionnaire médical ?";
            Messenger.Default.Send(new JCDialogMessage(this, message, TITLE_WINDOW, (x) =>
            {
                if (x == JCMessageBoxResult.Yes)
                {
                    SelectedQM.IsSupprime = true;
                    bool isModif = false;
                    if (SelectedQM.IsNewQM)
                    {
                        isModif = _newqmService.Update(SelectedQM as NewQMedicalV3);
                    }
                    else
                    {
                        isModif = _qmService.Update(SelectedQM as QMedicalV3);
                    }

                    // When the store refuses the update, the item stays in the list and the
                    // selection is unchanged.
                    if (!isModif)
                    {
                        string msg = "Erreur sur la suppression du questionnaire médical.";
                        _logger.Error(msg);
                        Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage(this, msg, TITLE_WINDOW, null), QMEDICAL_TOKEN);
                        return;
                    }

                    // After removal, the newest remaining item is selected, or nothing when the
                    // list is empty.
                    ListeQM.Remove(SelectedQM);

                    if (ListeQM.Count > 0)
                    {
                        SelectedQM = ListeQM[0];
                    }
                    else
                    {
                        SelectedQM = null;
                    }

                    IsQMInListe = ListeQM.Count > 0;
                }
            }, JCMessageBoxImage.Question, JCMessageBoxButtons.YesNo), QMEDICAL_TOKEN);
        }

        /// <summary>
        /// Saves the selected new questionnaire and the data it carries over. Every step runs
        /// inside one try, so an exception anywhere is logged and shown, and edit mode is then
        /// kept.
        /// </summary>
        private void OnSaveQM()
        {
            try
            {
                // les antécédents du patient ont changés, on sauvegarde
                if (SelectedQM.IsEnregistre == 0 || SelectedQM.NumeroQM == ListeQM.Max(x => x.NumeroQM))
                {
                    if (EppPatient != null && !SaveEppDatas())
                    {
                        string msg = "Erreur sur la mise à jour de l'état physiopathologique du patient.";
                        _logger.Error(msg);
                        Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage(this, msg, TITLE_WINDOW, null), QMEDICAL_TOKEN);
                    }
                }

                // we save
                var qm = SelectedQM as NewQMedicalV3;

                // update medecin traitant
                if (Client2 != null)
                {
                    // MedecinTraitant 1 with a name sets IsExistenceMT to 'O' and creates any
                    // missing care-pathway objects before copying the doctor's name.
                    if (qm.MedecinTraitant == 1 && (!string.IsNullOrWhiteSpace(qm.NomMedecinTraitantTexte) || !string.IsNullOrWhiteSpace(qm.PrenomMedecinTraitantTexte)))
                    {
                        Client2.IsExistenceMT = 'O';
                        if (Client2.ParcoursDeSoin == null)
                        {
                            Client2.ParcoursDeSoin = new SituationPdsV3();
                        }
                        if (Client2.ParcoursDeSoin.MedecinTraitant == null)
                        {
                            Client2.ParcoursDeSoin.MedecinTraitant = new IdentPraticienV3();
                        }
                        Client2.ParcoursDeSoin.MedecinTraitant.Nom = qm.NomMedecinTraitantTexte;
                        Client2.ParcoursDeSoin.MedecinTraitant.Prenom = qm.PrenomMedecinTraitantTexte;
                    }
                    else if (qm.MedecinTraitant == 2)
                    {
                        Client2.IsExistenceMT = 'N';
                        if (Client2.ParcoursDeSoin?.MedecinTraitant != null)
                        {
                            Client2.ParcoursDeSoin.MedecinTraitant.Nom = "";
                            Client2.ParcoursDeSoin.MedecinTraitant.Prenom = "";
                        }
                    }
                    else
                    {
                        Client2.IsExistenceMT = '\0';
                    }

                    // A failed update of Client2 is reported, but the questionnaire is still
                    // saved.
                    if (!_client2Service.Update(Client2))
                    {
                        string msg = "Erreur sur la mise à jour du médecin traitant du patient.";
                        _logger.Error(msg);
                        Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage(this, msg, TITLE_WINDOW, null), QMEDICAL_TOKEN);
                    }
                }

                // IsEnregistre 0 marks an item that is not yet in the store, so it is added;
                // otherwise the existing record is updated.
                if (SelectedQM.IsEnregistre == 0)
                {
                    // Set before Add so that the stored record carries 1; it is put back to 0 on
                    // failure so that a later save tries Add again.
                    SelectedQM.IsEnregistre = 1;
                    if (!_newqmService.Add(qm))
                    {
                        SelectedQM.IsEnregistre = 0;
                        string msg = "Erreur sur l'enregistrement du nouveau questionnaire medical.";
                        _logger.Error(msg);
                        Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage(this, msg, TITLE_WINDOW, null), QMEDICAL_TOKEN);
                        return;
                    }
                }
                else
                {
                    if (!_newqmService.Update(qm))
                    {
                        string msg = "Erreur sur l'enregistrement des modifications du questionnaire medical.";
                        _logger.Error(msg);
                        Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage(this, msg, TITLE_WINDOW, null), QMEDICAL_TOKEN);
                        return;
                    }
                }

                // save medicament qm
                _mediQMService.AddorUpdate(new MedicamentIntoleranceQMV3 { NumeroPatient = qm.NumeroPatient, DateEnregistrement = qm.DateEnregistrement, NumeroQM = qm.NumeroQM, NumeroCabinet = qm.NumeroCabinet, Texte = qm.PriseMedicamentsTexte });
                // Both texts are written after the questionnaire, keyed by patient, date and
                // number, the same key GetPatientQM and OnCancelQM use to read them back.
                _intolQMService.AddorUpdate(new MedicamentIntoleranceQMV3 { NumeroPatient = qm.NumeroPatient, DateEnregistrement = qm.DateEnregistrement, NumeroQM = qm.NumeroQM, NumeroCabinet = qm.NumeroCabinet, Texte = qm.AllergieMedicamentsTexte });

                string myMessage;
                if (EppPatient != null)
                {
                    myMessage = "L'état physiopathologique et le questionnaire médical du patient ont été synchronisés.";
                }
                else
                {
                    myMessage = "Le questionnaire médical du patient a été enregistré.";
                }
                _logger.Info(myMessage);
                Messenger.Default.Send(new JCDialogMessage(this, myMessage, TITLE_WINDOW, null), QMEDICAL_TOKEN);
                
                IsUpdating = false;
                IsDirty = false;
                IsQMInListe = ListeQM.Count > 0;
                // Raised again because SaveEppDatas and the save can change values shown through
                // these objects without a new selection.
                RaisePropertyChanged(() => NewSelectedQM);      // for physio patho RadNumericWithUnitKg
                RaisePropertyChanged(() => PreviousNewSelectedQM); // idem MedDescGrig
            }
            catch(Exception e)
            {
                string msg = "Erreur sur l'enregistrement du questionnaire médical. " + Environment.NewLine + e.Message;
                _logger.Error(msg, e);
                Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage(this, msg, TITLE_WINDOW, null), QMEDICAL_TOKEN);
            }
        }

        /// <summary>
        /// Leaves edit mode. With unsaved changes, it asks first and, on Yes, removes an unsaved
        /// item or reloads the saved one from the stores. Without changes, an unsaved item is
        /// removed straight away.
        /// </summary>
        private void OnCancelQM()
        {
            // Starts at Yes so that the paths without a dialog reach the final block; on the
            // dialog path it holds the user's answer only once the callback has run.
            JCMessageBoxResult reponse = JCMessageBoxResult.Yes;

            if (IsDirty)
            {
                string message = "Des modifications sont en cours !" + Environment.NewLine + "Confirmez-vous la sortie ?";
                Messenger.Default.Send(new JCDialogMessage(this, message, TITLE_WINDOW, (x) => {
                    reponse = x;
                    if (x == JCMessageBoxResult.Yes)
                    {
                        IsUpdating = false;
                        IsDirty = false;

                        // on supprime la QM en cours d'ajout
                        if (SelectedQM.IsEnregistre == 0)
                        {
                            // Unsaved items are inserted at index 0 by OnAddQM and OnSuiviQM, so
                            // that is the item removed.
                            ListeQM.RemoveAt(0);
                            if (ListeQM.Count > 0)
                            {
                                SelectedQM = ListeQM[0];
                            }
                        }
                        else
                        {
                            // on récupère les enregistrements des modifications
                            NewQMedicalV3 replacementQM = _newqmService.GetSingle(SelectedQM.NumeroPatient, SelectedQM.DateEnregistrement, SelectedQM.NumeroQM);
                            // The stored questionnaire and its separate texts replace the edited
                            // object in the list, so the edits are dropped. If it can no longer be
                            // found, the edited object stays.
                            if (replacementQM != null)
                            {
                                var med = _mediQMService.GetSingle(replacementQM.NumeroPatient, replacementQM.DateEnregistrement, replacementQM.NumeroQM);
                                if (med != null)
                                {
                                    replacementQM.PriseMedicamentsTexte = med.Texte;
                                }
                                var itol = _intolQMService.GetSingle(replacementQM.NumeroPatient, replacementQM.DateEnregistrement, replacementQM.NumeroQM);
                                if (itol != null)
                                {
                                    replacementQM.AllergieMedicamentsTexte = itol.Texte;
                                }
                                ListeQM[ListeQM.IndexOf(SelectedQM)] = replacementQM;
                                SelectedQM = replacementQM;
                            }
                        }
                    }
                }, JCMessageBoxImage.Question, JCMessageBoxButtons.YesNo), QMEDICAL_TOKEN);
            }
            // only if insertion mode
            else if (SelectedQM.IsEnregistre == 0)
            {
                ListeQM.RemoveAt(0);
                if (ListeQM.Count > 0)
                {
                    SelectedQM = ListeQM[0];
                }
            }

            if (reponse == JCMessageBoxResult.Yes)
            {
                IsUpdating = false;
                IsDirty = false;
                IsQMInListe = ListeQM.Count > 0;
            }
        }

        /// <summary>
        /// Saves the display setting and the custom questions from the settings window, then closes
        /// that window only when the questions were written.
        /// </summary>
        private void OnSaveParam()
        {
            // Enregistrement filtre questionnaires obsolètes
            try
            {
                // The INI file sits in the Windows folder; any error while writing it is ignored,
                // so the question step below still runs.
                IniFile initext = new IniFile(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "julieprf.ini"));
                initext.IniWriteValue(QMEDICAL_TOKEN, KEY_OBSOLETE, IsShowObsolete ? "O" : "N");
            }
            catch
            {
            }

            if (!WriteCustomQuestion())
            {
                string msg = "Une erreur est survenue à l'enregistrement des paramètres.";
                Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage(msg, TITLE_WINDOW, null), QMPARAM_TOKEN);
            }
            else
            {
                Messenger.Default.Send(new JCloseMessage(true, null), QMPARAM_TOKEN);
            }
        }

        /// <summary>
        /// Prints either a blank form (IsEmptyPrint) or the selected new questionnaire to a PDF and
        /// hands it on. A non-blank print without a selection, or of a legacy questionnaire, does
        /// nothing.
        /// </summary>
        private async void OnPrintQMAsync()
        {
            if (SelectedQM == null && IsEmptyPrint == false)
            {
                return;
            }

            if (IsEmptyPrint == false && SelectedQM != null && SelectedQM.IsNewQM == false)
            {
                return;
            }

            IsBusy = true;
            BusyIndicatorText = "Impression en cours ...";

            try
            {
                await Task.Run(() =>
                {
                    // The template is a resource embedded in this assembly, imported as a Telerik
                    // RadDocument and filled by mail merge from a single QMedicalPrintVM.
                    using (Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("QMedicalLib.PrintingModels.ModelPrintQM.xaml"))
                    {
                        XamlFormatProvider provider = new XamlFormatProvider();
                        RadDocument document = provider.Import(stream);

                        // set select qm of the patient
                        QMedicalPrintVM newQMVM = null;
                        if (IsEmptyPrint)
                        {
                            newQMVM = new QMedicalPrintVM(Question1, Question2, Question3);
                        }
                        else
                        {
                            newQMVM = new QMedicalPrintVM(NewSelectedQM);
                            if (Client != null)
                            {
                                newQMVM.NomPatient = Client.EtatCivil.Nom;
                                newQMVM.PrenomPatient = Client.EtatCivil.Prenom;
                                newQMVM.DateNaissance = Client.DateNaissance.ToShortDateString();
                                // Height is split with integer division into metres and the rest.
                                // Example: 175 gives "1m75", and 105 gives "1m5". A negative
                                // height or weight prints as empty.
                                newQMVM.Taille = (NewSelectedQM.Taille < 0) ? "" : $"{NewSelectedQM.Taille / 100}m{NewSelectedQM.Taille - (NewSelectedQM.Taille / 100 * 100)}";
                                newQMVM.Poids = (NewSelectedQM.Poids < 0) ? "" : (NewSelectedQM.Poids).ToString("0") + " kg";
                            }
                        }
                        newQMVM.IsEmptyPrint = IsEmptyPrint;

                        document.MailMergeDataSource.ItemsSource = new List<QMedicalPrintVM>() { newQMVM };
                        // The mail merge, PDF export and hand-off to Cyvelix run on the
                        // application's dispatcher thread, and this background task waits for
                        // them.
                        System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                        {
                            RadDocument final = document.MailMerge();

                            string datas = string.Empty;
                            try
                            {
                                // The output folder is derived from the registry value "Datas"
                                // held under Juliew.Registries.KRoot.
                                datas = (string)Registry.LocalMachine.OpenSubKey(Juliew.Registries.KRoot).GetValue("Datas");
                            }
                            catch (Exception e)
                            {
                                _logger.Error("Erreur à la lecture de la base de registre Cyvelix.", e);
                            }
                            // Without that value nothing is written, and the return leaves only
                            // this dispatcher action.
                            if (string.IsNullOrEmpty(datas))
                            {
                                string msg = "Chemin des documents patient de Cyvelix non trouvé.";
                                _logger.Error(msg);
                                Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage(this, msg, TITLE_WINDOW, null), QMEDICAL_TOKEN);
                                return;
                            }
                            string filePath = string.Empty;
                            if (!IsEmptyPrint)
                            {
                                // Uses the parent of the "Datas" folder (everything before its
                                // last backslash), then DOCPATIENT and the patient id as a
                                // subfolder.
                                string path = Path.Combine(datas.Substring(0, datas.LastIndexOf("\\")), "DOCPATIENT", PatientId.ToString());
                                if (!Directory.Exists(path))
                                {
                                    Directory.CreateDirectory(path);
                                }

                                string date = DateTime.Now.ToString("yyyyMMdd_HHmmss");

                                // The timestamp down to the second gives each print its own file,
                                // for example 42_QMedical_Num_3_<timestamp>.pdf.
                                filePath = Path.Combine(path, $"{PatientId}_QMedical_Num_{SelectedQM.NumeroQM}_{date}.pdf");
                            }
                            else
                            {
                                // Blank forms go to the "0" subfolder under a single fixed file
                                // name.
                                string path = Path.Combine(datas.Substring(0, datas.LastIndexOf("\\")), "DOCPATIENT", "0");
                                if (!Directory.Exists(path))
                                {
                                    Directory.CreateDirectory(path);
                                }

                                filePath = Path.Combine(path, $"QMedical_Vide.pdf");
                                // The old blank form is deleted first because
                                // FileMode.OpenOrCreate does not truncate, so a shorter export
                                // would leave bytes of the old file at its end. A file in use
                                // stops the print with a message; other delete errors are ignored.
                                if (File.Exists(filePath))
                                {
                                    try
                                    {
                                        File.Delete(filePath);
                                    }
                                    catch(IOException ioe)
                                    {
                                        string msg = $"Le fichier {filePath} est en cours d'utilisation.";
                                        _logger.Error(msg, ioe);
                                        Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage(this, msg, TITLE_WINDOW, null), QMEDICAL_TOKEN);
                                        return;
                                    }
                                    catch
                                    {
                                    }
                                }
                            }

                            var pdfProvider = new PdfFormatProvider();
                            using (Stream output = new FileStream(filePath, FileMode.OpenOrCreate))
                            {
                                pdfProvider.Export(final, output);
                            }

                            // The PDF file is opened by Cyvelix for display and signing
                            SendPdfToCyvelix(filePath);
                        }));
                    }
                }); // end of Task.Run
            }
            catch (Exception e)
            {
                string msg = "Erreur sur la génération du pdf.";
                _logger.Error(msg, e);
                Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage(this, msg, TITLE_WINDOW, null), QMEDICAL_TOKEN);
            }

            IsBusy = false;
        }

        /// <summary>
        /// Opens the help PDF with the shell's default handler. A missing file is shown to the
        /// user; a registry or start error is only logged.
        /// </summary>
        private void OnHelpQM()
        {
            try
            {
                // The help PDF is looked up in the "pdf" folder under the program path held in the
                // Cyvelix registry key.
                string path = Path.Combine((string)Registry.LocalMachine.OpenSubKey(Juliew.Registries.KRoot).GetValue("Prg"), "pdf", HELP_PDF);
                if (File.Exists(path))
                {
                    System.Diagnostics.Process.Start(path);
                }
                else
                {
                    string msg = "Le fichier " + path + " est manquant.";
                    _logger.Error(msg);
                    Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage(this, msg, TITLE_WINDOW, null), QMEDICAL_TOKEN);
                }
            }
            catch(Exception e)
            {
                _logger.Error("Erreur à la lecture de la base de registre Cyvelix.", e);
            }
        }

        /// <summary>
        /// When the host reports that its medication window changed something, the text is reloaded
        /// into the selected new questionnaire as returned, tabs included, and the view is
        /// notified.
        /// </summary>
        private void OnShowMedicamentWindow(IntPtr hwndParent)
        {
            if (OnMedicamentPatientEventHandler?.Invoke(PatientId, hwndParent) ?? false)
            {
                string meds = OnGetListeMedicamentsPatientEventHandler?.Invoke(PatientId);
                NewSelectedQM.PriseMedicamentsTexte = meds;
                RaisePropertyChanged(() => NewSelectedQM);
            }
        }

        /// <summary>
        /// Same flow as OnShowMedicamentWindow, for the allergy window and text.
        /// </summary>
        private void OnShowAllergieWindow(IntPtr hwndParent)
        {
            if (OnAllergiePatientEventHandler?.Invoke(PatientId, hwndParent) ?? false)
            {
                string meds = OnGetListeAllergiesPatientEventHandler?.Invoke(PatientId);
                NewSelectedQM.AllergieMedicamentsTexte = meds;
                RaisePropertyChanged(() => NewSelectedQM);
            }
        }

        /// <summary>
        /// Used only by IsVidal to test whether the module can be loaded.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        private static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport("kernel32", SetLastError = true)]
        private static extern bool FreeLibrary(IntPtr hModule); // param is the HInstance of the DLL


        #endregion

        #region IFunctionState

        /// <summary>
        /// Rebuilds ListeQM from both stores, skipping items marked as deleted. Legacy items are
        /// read only when the legacy file exists. Items are sorted by date, then number, both
        /// descending, and each new-format item gets its medication and intolerance texts from
        /// their own stores.
        /// </summary>
        private void GetPatientQM()
        {
            List<QMHeaderV3> newCollection = new List<QMHeaderV3>();

            // QM au format V1.1
            // Attention : Nécessaire du fait de la suppression logique impossible dans un index primaire (PID in Server Side Processing ON)
            // Voir avec l'option P.3.2 du XRef
            if (_qmService.GetInfoFile(1) != null)
            {
                var tmp = _qmService.GetAllPatientQM(PatientId);
                if (tmp != null)
                {
                    newCollection.AddRange(tmp.Where(x => x.IsSupprime == false));
                }
            }

            // QM au format V2.0
            var lnqm = _newqmService.GetAllPatientNewQM(PatientId);
            if (lnqm != null)
            {
                newCollection.AddRange(lnqm.Where(x => x.IsSupprime == false));
            }

            var liste = new ObservableCollection<QMHeaderV3>();

            // All is used as a loop: the lambda returns true for each item, so it visits all of
            // them and adds each to the list in sorted order.
            newCollection.OrderByDescending(x => x.DateEnregistrement).ThenByDescending(x => x.NumeroQM).All(x => { 
                if (x.IsNewQM)
                {
                    var med = _mediQMService.GetSingle(x.NumeroPatient, x.DateEnregistrement, x.NumeroQM);
                    if (med != null)
                    {
                        (x as NewQMedicalV3).PriseMedicamentsTexte = med.Texte;
                    }

                    var itol = _intolQMService.GetSingle(x.NumeroPatient, x.DateEnregistrement, x.NumeroQM);
                    if (itol != null)
                    {
                        (x as NewQMedicalV3).AllergieMedicamentsTexte = itol.Texte;
                    }
                }
                liste.Add(x);
                return true;
            });

            // A new collection is assigned rather than the old one cleared, so the change
            // notification makes the view rebind.
            ListeQM = liste;

            IsQMInListe = ListeQM.Count > 0;
        }

        #endregion

        #region Custom Question

        /// <summary>
        /// Reads Question1 to Question3 from the QMEDICAL section of CABINET&lt;CabinetId&gt;.ini
        /// in the "Datas" folder; for example, CabinetId 3 reads CABINET3.ini. A registry error or
        /// empty path blanks all three questions, while an INI read error is logged and leaves them
        /// as they were.
        /// </summary>
        private void ReadCustomQuestion()
        {
            string datas = string.Empty;
            try
            {
                datas = (string)Registry.LocalMachine.OpenSubKey(Juliew.Registries.KRoot).GetValue("Datas");
            }
            catch(Exception e)
            {
                _logger.Error("Erreur à la lecture de la base de registre Cyvelix.", e);
            }

            if (string.IsNullOrWhiteSpace(datas))
            {
                // empty string for searching 
                Question1 = Question2 = Question3 = string.Empty;
                return;
            }

            try
            {
                IniFile initext = new IniFile(Path.Combine(datas, $"CABINET{CabinetId}.ini"));
                Question1 = initext.IniReadValue("QMEDICAL", "Question1");
                Question2 = initext.IniReadValue("QMEDICAL", "Question2");
                Question3 = initext.IniReadValue("QMEDICAL", "Question3");
            }
            catch(Exception e)
            {
                _logger.Error($"Erreur à la lecture ddu fichier INI : CABINET{CabinetId}.ini", e);
            }
        }

        /// <summary>
        /// Writes the three settings-window questions to the cabinet INI file and, only after all
        /// three writes succeed, makes them the questions used for new questionnaires. Returns
        /// false on any registry or INI error, in which case some keys may already be written.
        /// </summary>
        private bool WriteCustomQuestion()
        {
            string datas = string.Empty;
            try
            {
                datas = (string)Registry.LocalMachine.OpenSubKey(Juliew.Registries.KRoot).GetValue("Datas");
            }
            catch (Exception e)
            {
                _logger.Error("Erreur à la lecture de la base de registre Cyvelix.", e);
                return false;
            }

            if (string.IsNullOrWhiteSpace(datas))
            {
                return false;
            }

            try
            {
                IniFile initext = new IniFile(Path.Combine(datas, $"CABINET{CabinetId}.ini"));
                initext.IniWriteValue("QMEDICAL", "Question1", Question1Param);
                initext.IniWriteValue("QMEDICAL", "Question2", Question2Param);
                initext.IniWriteValue("QMEDICAL", "Question3", Question3Param);
                Question1 = Question1Param;
                Question2 = Question2Param;
                Question3 = Question3Param;
            }
            catch (Exception e)
            {
                _logger.Error($"Erreur à la lecture ddu fichier INI : CABINET{CabinetId}.ini", e);
                return false;
            }

            return true;
        }

        #endregion

        #region Vidal
        
        /// <summary>
        /// Copies the selected questionnaire's data into EppPatient and stores it, adding the
        /// record when NumeroPatient is still the placeholder 0. Returns false without EppPatient
        /// or when the store call fails.
        /// </summary>
        private bool SaveEppDatas()
        {
            if (EppPatient == null)
            {
                return false;
            }

            EppPatient.Taille = NewSelectedQM.Taille;
            // Poids is in kilograms and PoidsGramme in hundredths of a kilogram: 70 gives 7000,
            // the reverse of the division in OnAddQM.
            EppPatient.PoidsGramme = (short)(NewSelectedQM.Poids * 100);

            // Questionnaire answers 0 and 1 both mean not breastfeeding; 2 and 3 map to stored
            // values 1 and 2. Any other value leaves the stored state unchanged.
            switch (NewSelectedQM.Allaitement)
            {
                case 0:					// AllaitNONSpecifie
                case 1:					// AllaitNON
                    EppPatient.Allaittement = 0;
                    EppPatient.IsAllaitement = false;
                    break;
                case 2:					// AllaitOUI
                    EppPatient.Allaittement = 1;
                    EppPatient.IsAllaitement = true;
                    break;
                case 3:					// AllaitCOURS
                    EppPatient.Allaittement = 2;
                    EppPatient.IsAllaitement = true;
                    break;
            }

            EppPatient.IsGrossesse = NewSelectedQM.Enceinte == 1;
            // The date of the last period is kept only while pregnancy is set; otherwise
            // DateTime.MinValue is stored.
            EppPatient.DateGrossesse = EppPatient.IsGrossesse ? NewSelectedQM.DateDernieresRegles : DateTime.MinValue;
            
            if (NewSelectedQM.HepatiteB || NewSelectedQM.HepatiteC)
            {
                EppPatient.IsInsufHepatique = true;
                // The dialog level is one above the stored level. Example: stored 1 shows level 2,
                // and OK with level 2 stores 1 again; levels 0 and 1 both store 0.
                NiveauHepatiteDialog = (byte)(EppPatient.InsufHepatique + 1);
                // Set to true for the hepatitis dialog and to false before the kidney dialog, as
                // both are sent as the same JCDialogMessageQM type.
                IsMessageHepatite = true;

                Messenger.Default.Send(new JCDialogMessageQM(this, "", TITLE_WINDOW, (x) =>
                {
                    if (x == JCMessageBoxResult.OK)
                    {
                        switch (NiveauHepatiteDialog)
                        {
                            case 0:
                            case 1:
                                EppPatient.InsufHepatique = 0;
                                break;
                            case 2:
                                EppPatient.InsufHepatique = 1;
                                break;
                            case 3:
                                EppPatient.InsufHepatique = 2;
                                break;
                        }
                    }
                }), QMEDICAL_TOKEN);
            }

            if (NewSelectedQM.Reins)
            {
                EppPatient.IsInsufRenale = true;
                // Clearance is set before creatinine: a positive clearance first clears the
                // creatinine, then a positive stored creatinine may recompute the clearance
                // through the Creatinine setter.
                Clairance = EppPatient.TauxInsufRenale;
                Creatinine = EppPatient.TauxInsufRenaleMol;
                IsMessageHepatite = false;

                Messenger.Default.Send(new JCDialogMessageQM(this, "", TITLE_WINDOW, (x) =>
                {
                    if (x == JCMessageBoxResult.OK)
                    {
                        // On OK, the values edited in the dialog through the Creatinine and
                        // Clairance properties are copied back into EppPatient.
                        EppPatient.TauxInsufRenaleMol = Creatinine;
                        EppPatient.TauxInsufRenale = Clairance;
                    }
                }), QMEDICAL_TOKEN);
            }

            bool isMaj = false;
            // Poids is forced to -1 on every save, while the weight itself goes into PoidsGramme.
            EppPatient.Poids = -1; // Par défaut : je ne sais pas pour le champs Poids dans etatphyio

            // No => Ajouter , Yes => Maj
            if (EppPatient.NumeroPatient == 0)
            {
                EppPatient.NumeroPatient = PatientId;
                isMaj = _eppService.Add(EppPatient);
            }
            else
            {
                isMaj = _eppService.Update(EppPatient);
            }

            return isMaj;
        }

        #endregion

        #region Print PDF

        /// <summary>
        /// Hands the finished PDF's path to the window whose class is "CYVELIX" and title
        /// "Cyvelix:W", or opens the file directly when that window is absent. Every error is
        /// swallowed, and the unmanaged string is freed in all cases.
        /// </summary>
        private void SendPdfToCyvelix(string file)
        {
            IntPtr ptr = IntPtr.Zero;

            try
            {
                // When the Cyvelix window cannot be found, the PDF is opened with the default shell
                // handler instead.
                IntPtr hWnd = PrinterSettings.FindWindow("CYVELIX", "Cyvelix:W");
                if (hWnd == IntPtr.Zero)
                {
                    System.Diagnostics.Process.Start(file);
                    return;
                }

                // convert PDF  file to a LP_STR   
                int iLength = file.Length + 1;
                // The path is copied into unmanaged memory as an ANSI string so the other process
                // can read it from the message.
                ptr = Marshal.StringToHGlobalAnsi(file);

                // send the filename to Cyvelix
                var cds = new PrinterSettings.COPYDATASTRUCT();
                // This identifier tells the Cyvelix window what the WM_COPYDATA payload is.
                cds.dwData = QMEDICAL_ID_COPYDATA;
                // The length includes one extra byte for the terminating null character.
                cds.cbData = iLength;
                cds.lpData = ptr;
                // SendMessage returns only after Cyvelix has handled WM_COPYDATA. That is why the
                // string buffer can be freed in the finally block.
                PrinterSettings.SendMessage(hWnd, PrinterSettings.WM_COPYDATA, IntPtr.Zero, ref cds);

                int iLastErrCode = Marshal.GetLastWin32Error(); // returns 0 if all goes well   
                if (0 != iLastErrCode)
                {
                    string msg = string.Format("SendMessage(WM_COPYDATA) failed w/err 0x{0:X}", iLastErrCode);
                    _logger.Error(msg);
                }
            }
            catch
            {
                // silent failure   
            }
            finally
            {
                // relieve unmanaged memory from use by marshaller   
                if (ptr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptr);
                }
            }
        }
        #endregion

    }
}
