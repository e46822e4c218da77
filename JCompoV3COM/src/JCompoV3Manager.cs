/*
 * Exposes WPF dialogs to a COM host and relays their results back as return values or as COM
 * events raised through IJCompoV3ManagerEvents. The dialogs cover a radio act assistant, account
 * screens, notifications, a PDF viewer, transfer follow-up and a medical questionnaire. The
 * constructor counts instances, sets the AgendaLib base URIs, configures a Serilog file logger
 * once and creates a hidden WPF Application when none exists. Dispose shuts that shared
 * Application down when the count returns to zero. Most methods open a modal window, often owned
 * by a host window handle, force a garbage collection after it closes, and log their own
 * exceptions instead of returning them. For the transfer and questionnaire windows, handlers are
 * attached to the view model before ShowDialog and removed after it. These handlers forward each
 * request to the matching COM event and return false or an empty string when nobody subscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

using JCFrameworkUILib.Helpers;
using JCFrameworkUILib.MessageBox;
using JCFrameworkUILib.Configuration;

// cyvelix stolons des compos web
using AgendaLib;

// assistant CCAM Radio
using AssistCcamLib;
using AssistCcamLib.Models;

// julietab
using SelbeRa;
using SelbeRa.Helpers;
using SelbeRa.Managers;
using SelbeRa.Windows;
using SelbeRa.ViewModels;

// pdf viewer
using PdfViewerLib.Windows;

// logging
using Serilog;

// suivi des RSP580
using SuiviTPLib.Windows;
using SuiviTPLib.ViewModel;
using System.Windows.Controls;
using System.Reflection;
using Microsoft.Win32;
using System.Text;
using JCFrameworkUILib.Web;
using QMedicalLib;
using QMedicalLib.Windows;
using QMedicalLib.ViewModel;

namespace JCompoV3COM
{
    /// <summary>
    /// JCompoV3Manager
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IJCompoV3ManagerEvents))]
    [Guid("45D7D73B-7380-48B3-9BEC-FF8A2D006EA5")]
    [ComVisible(true)]
    [ProgId("JCompoV3COM.JCompoV3Manager")]
    public class JCompoV3Manager : IJCompoV3Manager, IDisposable
    {
        /// <summary>
        /// GetProcessesByName expects the process name without its extension. The account, transfer
        /// follow-up and questionnaire windows look up their owner among processes with this name.
        /// </summary>
        const string CyvelixProcessName = "cyvelix";
        /// <summary>
        /// This exact window title selects, among processes named CyvelixProcessName, the one whose
        /// main window becomes the dialog owner. When no process matches, the dialog opens without
        /// an owner.
        /// </summary>
        const string CyvelixProcessMainWindow = "CYVELIX:W";

        /// <summary>
        /// Configuration du fichier du composant
        /// </summary>
        private ConfigurationFileRouter _config;

        #region WPF

        /// <summary>
        /// Shared by all manager instances in the process. The first constructor creates it only
        /// when no WPF Application exists yet, and the dispatcher calls below use it.
        /// </summary>
        private static Application myApp;
        /// <summary>
        /// Live manager count, changed through Interlocked so concurrent construction and disposal
        /// keep it exact. When Dispose brings it to zero, the shared Application is shut down.
        /// </summary>
        private static int instanceCount = 0;
        private bool isDisposed = false;
        /// <summary>
        /// Modeless PDF viewer kept across calls, so each AddPdfViewer adds a tab to the same
        /// window until the user closes it.
        /// </summary>
        private CyvelixPdfViewer wndPdfViewer;
        /// <summary>
        /// Raised by the viewer's closing event. The next AddPdfViewer sees it, unhooks the old
        /// window and builds a new one.
        /// </summary>
        private bool IsClosedPdfViewer = false;


        #endregion


        #region Variables private
        /// <summary>
        /// Set in the constructor from the static Serilog logger; the catch blocks of the COM
        /// methods write through it.
        /// </summary>
        private ILogger _logger;


        #endregion // Variables private
        #region TEST
        private string AccessToken = String.Empty;
        private IntPtr HandleQMedicalWindow = IntPtr.Zero;
        #endregion // Test
        #region Constructeur

        /// <summary>
        /// Constructeur
        /// </summary>
        public JCompoV3Manager()
        {
            // Counted before the try block, so an instance whose setup fails is still included and
            // must still be disposed for the count to return to zero.
            System.Threading.Interlocked.Increment(ref instanceCount);
            try
            {
                // récupere la version de l'assembly
                Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                
                // récupération du fichier config
                string filename = System.Reflection.Assembly.GetExecutingAssembly().Location + ".config";
                // The settings file sits next to the assembly; for example, a DLL at C:\App\X.dll
                // gives C:\App\X.dll.config.
                _config = new ConfigurationFileRouter(filename);
                
                //Liaison entre les adresses cyvelix stolons et les constantes de AgendaLib
                AgendaLib.Constants.BASE_URI_AUTH = CalbeVo.Juliew.Login.Cyvelix.AbsoluteUri;
                AgendaLib.Constants.BASE_URI_MYCAB = CalbeVo.Juliew.EspaceClient.Cyvelix.AbsoluteUri;
                AgendaLib.Constants.BASE_URI_AGENDA = CalbeVo.Juliew.WebAgenda.Cyvelix.AbsoluteUri;

                #region Logging
                // Serilog's default static logger is silent and reports no level enabled. The
                // rolling file sink under the common application data folder is therefore
                // configured only when no Error-enabled logger is installed yet in the process.
                if (!Log.Logger.IsEnabled(Serilog.Events.LogEventLevel.Error))
                {
                    Log.Logger = new LoggerConfiguration()
                        .WriteTo.RollingFile(
                                System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                                + @"\MivaTia\JCompoV3Net\Log_JCompoV3Manager.log")
                        .CreateLogger();
                }

                _logger = Serilog.Log.Logger;

                // Logs the assembly version read above as a structured property.
                _logger.Information("********** JCompoV3Manager started {version} **********", version);

                #endregion //LOGGING

                // démarrer le dispatcher pour les animations
                if (myApp == null && Application.Current == null)
                {
                    // application WPF offscreen
                    myApp = new Application();
                    // With OnExplicitShutdown, closing dialogs does not end this Application; it
                    // lives until Dispose calls Shutdown for the last instance.
                    myApp.ShutdownMode = ShutdownMode.OnExplicitShutdown;
                }
            }
            catch (Exception ex)
            {
                // _logger is still null if the failure happened before its assignment, hence the
                // fallback to the static logger. The exception is logged and not rethrown, so COM
                // creation succeeds with partial setup.
                String sMessage = "Erreur sur la création du manager d'assistants.";
                (_logger ?? Log.Logger).Error(ex, sMessage);
            }
        }

        /// <summary>
        /// Destructeur
        /// </summary>
        public void Dispose()
        {
            // Repeated Dispose calls return here, so each instance decrements the shared count at
            // most once.
            if (isDisposed)
                return;
            isDisposed = true;
            // arret de l'app offscreen
            if (System.Threading.Interlocked.Decrement(ref instanceCount) == 0 && myApp != null)
            {
                // The shared application is shut down only when the last manager instance is
                // disposed.
                myApp.Shutdown();
                myApp = null;
            }

        }

        #endregion // Constructeur

        #region IJCompoV3Manager

        /// <summary>
        /// Ouvre le dialog de choix des actes radio.
        /// </summary>
        /// <param name="dents"></param>
        /// <returns></returns>
        public IActeRadioPatient[] ShowAssistantRadio(string dents)
        {
            // Created before the try block so both the success path and the catch block can return
            // it. On failure the caller gets an empty array, or the acts added before the failure.
            List<ActeRadioPatient> listeActesRadio = new List<ActeRadioPatient>();
            try
            {
                AssistantActeCCAM asscrad = new AssistantActeCCAM(dents);
                // rechercher la bonne position de la fenêtre 
                CyvelixWindows.SetWindowPosition("AssistantRadio", asscrad);

                // ouverture de la fenêtre de saisie des actes en modal
                bool? result = asscrad.ShowDialog();
                // Acts come back only when the dialog closes with DialogResult true. Cancelling
                // returns an empty array, but the window position is still saved below.
                if (result != null && result.Value == true)
                {
                    // récupérer la liste des actes affiché à l'utilisateur
                    AssistCcamLib.ViewModels.AssistantRadioViewModel vm = (AssistCcamLib.ViewModels.AssistantRadioViewModel)asscrad.DataContext;
                    // ListeActePatient is copied to a list before iterating, and each entry
                    // becomes one ActeRadioPatient in the same order.
                    if (vm != null && vm.ListeActePatient != null)
                    {
                        vm.ListeActePatient.ToList().ForEach(x =>
                        {
                            // An empty Dents becomes "00", while null passes through unchanged.
                            // NombreRadio is the sector count minus 2 for bitewing code HBQK443,
                            // minus 1 for any other bitewing code, and unchanged otherwise. For
                            // example, 4 sectors give 2, 3 and 4 radiographs respectively.
                            listeActesRadio.Add(
                                new ActeRadioPatient()
                                {
                                    CodeActe = x.CodeActeCCAM,
                                    Dents = x.Dents == "" ? "00" : x.Dents,
                                    IsBitewing = x.IsBitewing,
                                    NombreSecteur = x.NombreSecteurs,
                                    NombreRadio = x.IsBitewing ? x.CodeActeCCAM == "HBQK443" ? x.NombreSecteurs - 2 : x.NombreSecteurs - 1 :  x.NombreSecteurs
                                });
                        });
                    }
                }

                // sauvegarde de la position de la fenêtre 
                CyvelixWindows.SaveWindowPosition("AssistantRadio", asscrad);

                // Forces a full collection and waits for finalizers, so the closed dialog's
                // objects are reclaimed before control returns to the COM host. The same pair
                // follows most dialogs below.
                GC.Collect();
                GC.WaitForPendingFinalizers();

                return listeActesRadio.ToArray();
            }
            catch (Exception ex)
            {
                String sMessage = "Erreur sur le lancement de l'assiant radio.";
                _logger.Error(ex, sMessage);
                // After logging, an array is still returned rather than null, possibly empty.
                return listeActesRadio.ToArray();
            }
        }

        /// <summary>
        /// Affiche l'assistant de création de compte Cyvelix en ligne
        /// </summary>
        public void AssistantCreationCompte(string licence)
        {
            try
            {
                // créé la fenêtre de connexion,
                CreationCompteWizard CreationCompteWizardWindow = new CreationCompteWizard(licence);
                // ShowDialog blocks until the wizard closes, and its result is not used.
                CreationCompteWizardWindow.ShowDialog();
                GC.Collect();
                GC.WaitForPendingFinalizers();

            }
            catch (Exception ex)
            {
                String sMessage = "Erreur sur l'assistant de création de comptes .";
                _logger.Error(ex, sMessage);
            }
        }

        /// <summary>
        /// Connexion à Cyvelix en ligne
        /// </summary>
        public void ConnexionCyvelixEnLigne(string licence)
        {
            try
            {
                ConnexionWindow ConnexionCyvelixEnLigne = new ConnexionWindow(licence, true);
                ConnexionCyvelixEnLigne.ShowDialog();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception ex)
            {
                String sMessage = "Erreur sur la fenêtre de connexion à Cyvelix en ligne .";
                _logger.Error(ex, sMessage);
            }
        }

        #region gestion de CyvelixTab

        /// <summary>
        /// Each call returns a new CyvelixTabManager, but their server configuration is static, so
        /// all of them share it.
        /// </summary>
        public ICyvelixTabManager CreateCyvelixTabManager()
        {
            return new CyvelixTabManager();
        }

        #endregion // CyvelixTab

        #region CyvelixNotification

        /// <summary>
        /// Phase 3 : ouvre une notification informant d'un nouvel agenda.
        /// </summary>
        public void ShowNotificationNewAgenda(string licence)
        {
            try
            {
                // The licence is passed through unchanged, and exceptions from the notification
                // manager are logged rather than returned.
                NotificationWindowManager.ShowNotification(licence);
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception ex)
            {
                String sMessage = "Erreur sur la fenêtre de notification du nouvel agenda.";
                _logger.Error(ex, sMessage);
            }
        }
        #endregion //CyvelixNotification

        #region WelcomeNewAgendaWindow

        public void ShowWelcomeNewAgenda(string licence)
        {
            try
            {
                _logger.Information("ShowWelcomeNewAgenda");

                // Runs on the dispatcher of the offscreen application, or of the application
                // another component created first.
                (myApp ?? Application.Current).Dispatcher.Invoke(() =>
                {
                    // Created inside the dispatcher callback, so the window belongs to the shared
                    // Application's thread. Invoke blocks the caller until the modal dialog
                    // closes.
                    WelcomeNewAgendaWindow wndWNA = new WelcomeNewAgendaWindow(licence);

                    // Cerner la fenetre mère
                    var currentprocess = System.Diagnostics.Process.GetCurrentProcess();
                    if (currentprocess != null)
                    {
                        // fenêtre mère : logiciel compo
                        IntPtr logicielCompoHandle = currentprocess.MainWindowHandle;

                        // Mise en relation de Window1 avec sa fenêtre Owner
                        WindowInteropHelper hWindowInterop = new WindowInteropHelper(wndWNA);
                        // Setting Owner to the host's main window handle ties the WPF dialog to
                        // that window. A process without a main window yields IntPtr.Zero, which
                        // sets no owner.
                        hWindowInterop.Owner = logicielCompoHandle;
                    }

                    wndWNA.ShowDialog();
                }
                );

                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception ex)
            {
                String sMessage = "Erreur sur la fenêtre de présentation du nouvel agenda.";
                _logger.Error(ex, sMessage);
            }
        }
        #endregion //WelcomeNewAgendaWindow

        #region WelcomeAssitantBridge

        public void ShowWelcomeAssistantBridge()
        {
            try
            {
                _logger.Information("ShowWelcomeAssistantBridge");

                // Unlike the agenda and QM welcome windows, this one is created and shown on the
                // calling thread without going through the Application dispatcher.
                WelcomeAssitantBridge wndWAB = new WelcomeAssitantBridge();
                // Cerner la fenetre mère
                var currentprocess = System.Diagnostics.Process.GetCurrentProcess();
                if (currentprocess != null)
                {
                    // fenêtre mère : logiciel compo
                    IntPtr logicielCompoHandle = currentprocess.MainWindowHandle;

                    // Mise en relation de Window1 avec sa fenêtre Owner
                    WindowInteropHelper hWindowInterop = new WindowInteropHelper(wndWAB);
                    hWindowInterop.Owner = logicielCompoHandle;
                }
                wndWAB.ShowDialog();

                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception ex)
            {
                String sMessage = "Erreur sur la fenêtre de présentation de l'assistant bridge.";
                _logger.Error(ex, sMessage);
            }
        }
        #endregion // WelcomeAssistantBridge

        #region CyvelixDocument : PDF Viewer

        public void AddPdfViewer(String pdf, String email, String emailSubject, Int32 nbPrint, String module)
        {
            try
            {
                // fenêtre précédement fermée par l'utilisateur : ré-instanciation
                if (IsClosedPdfViewer == true)
                {
                    // The old window's handler is removed before the reference is dropped, so that
                    // window no longer calls back into this manager.
                    wndPdfViewer.ClosingPdfViewer -= JCompoV3Manager_ClosingPdfViewer;
                    wndPdfViewer = null;
                    IsClosedPdfViewer = false;
                }

                // test existance fenêtre
                if (wndPdfViewer == null)
                {
                    // création de la fenêtre PDF viewer
                    wndPdfViewer = new CyvelixPdfViewer();
                    // Subscribed once per window instance; the handler only sets
                    // IsClosedPdfViewer.
                    wndPdfViewer.ClosingPdfViewer += new RoutedEventHandler(JCompoV3Manager_ClosingPdfViewer);
                }
                // ajout d'un onglet au PDF viewer
                wndPdfViewer.AddPdfViewer(pdf, email, emailSubject, nbPrint, module);
                // Activate brings the viewer to the foreground on every call, including when the
                // window already existed.
                wndPdfViewer.Activate();

            }
            catch (Exception ex)
            {
                String sMessage = "Erreur sur l'ouvertrure du PDF viewer.";
                _logger.Error(ex, sMessage);
            }
        }

        /// <summary>
        /// Only marks the viewer as closed; AddPdfViewer releases and replaces the window on its
        /// next call.
        /// </summary>
        private void JCompoV3Manager_ClosingPdfViewer(Object sender, RoutedEventArgs e)
        {
            IsClosedPdfViewer = true;
        }

        /// <summary>
        /// Méthode de fermeture de la fenêtre de visualisation de PDF
        /// </summary>
        public void HidePdfViewer()
        {
            try
            {
                // Does nothing when no viewer was ever created. The instance is kept, so a later
                // AddPdfViewer reuses it unless its closing event has fired.
                if (wndPdfViewer != null)
                {
                    wndPdfViewer.HidePdfViewer();
                }

                GC.Collect();
                GC.WaitForPendingFinalizers();

            }
            catch (Exception ex)
            {
                String sMessage = "Erreur sur la fermeture du PDF viewer.";
                _logger.Error(ex, sMessage);
            }
        }

        #endregion // CyvelixDocument

        #region GestionCompteCyvelix
        /// <summary>
        /// Affichage de l'écran de gestion des comptes cyvelix en ligne
        /// </summary>
        public void ShowAccountManagement(string licence)
        {
            try
            {
                _logger.Information("ShowAccountManagement");

                AccountWindow wndWNA = new AccountWindow(licence, false);

                // Cerner la fenetre mère
                var cyvelixProcesses = System.Diagnostics.Process.GetProcessesByName(CyvelixProcessName);
                // Several processes may share the name, and the title match below selects one.
                // When none matches, the dialog still opens, unowned.
                if (cyvelixProcesses != null && cyvelixProcesses.Count() > 0)
                {
                    // fenêtre mère : logiciel compo
                    var cyvelixProcess = cyvelixProcesses.ToList().Find(p => p.MainWindowTitle == CyvelixProcessMainWindow);
                    if (cyvelixProcess != null)
                    {
                        IntPtr logicielCompoHandle = cyvelixProcess.MainWindowHandle;
                        // Mise en relation de Window1 avec sa fenêtre Owner
                        WindowInteropHelper hWindowInterop = new WindowInteropHelper(wndWNA);
                        // Here the owner is the main window of another process found by name and
                        // title, not the current process's main window as in the welcome dialogs.
                        hWindowInterop.Owner = logicielCompoHandle;

                    }
                }

                wndWNA.ShowDialog();
                
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception ex)
            {
                String sMessage = "Erreur sur la fenêtre de présentation du nouvel agenda.";
                _logger.Error(ex, sMessage);
            }

        }

        #endregion // GestionCompteCyvelix


        #region SuiviDesTPRSP580

        /// <summary>
        /// Affichage de l'écran de suivi des TP RSP580
        /// </summary>
        public void ShowSuiviTPRSP580(int cabinet, string designationPraticien, string numeroPS, int banque)
        {
            try
            {
                _logger.Information("ShowSuiviTPRSP580");

                // The four arguments go straight to the window, whose MainViewModel raises the
                // transfer validation handled below.
                SuiviTPWindow wnd = new SuiviTPWindow(cabinet, designationPraticien, numeroPS, banque);
                // Cerner la fenetre mère
                var cyvelixProcesses = System.Diagnostics.Process.GetProcessesByName(CyvelixProcessName);
                if (cyvelixProcesses != null && cyvelixProcesses.Count() > 0)
                {
                    // fenêtre mère : logiciel compo
                    var cyvelixProcess = cyvelixProcesses.ToList().Find(p => p.MainWindowTitle == CyvelixProcessMainWindow);
                    if (cyvelixProcess != null)
                    {
                        IntPtr logicielCompoHandle = cyvelixProcess.MainWindowHandle;
                        // Mise en relation de Window1 avec sa fenêtre Owner
                        WindowInteropHelper hWindowInterop = new WindowInteropHelper(wnd);
                        hWindowInterop.Owner = logicielCompoHandle;

                    }
                }

                (wnd.DataContext as MainViewModel).OnValidateVirementEventHandler += new MainViewModel.EventHandler(JCompoV3Manager_OnValidateVirementEventHandler);
                // The handler is attached just before this blocking call and removed right after
                // it. Removal with a new delegate works because delegates to the same method on
                // the same instance compare equal.
                wnd.ShowDialog();
                (wnd.DataContext as MainViewModel).OnValidateVirementEventHandler -= new MainViewModel.EventHandler(JCompoV3Manager_OnValidateVirementEventHandler);

                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception ex)
            {
                String sMessage = "Erreur sur la fenêtre de suivi des RSP580.";
                _logger.Error(ex, sMessage);
            }

        }

        /// <summary>
        /// Raised to COM clients through IJCompoV3ManagerEvents; the subscriber's bool answer goes
        /// back to the follow-up view model.
        /// </summary>
        public event AxWpfEventHandler OnValidateVirement;
        /// <summary>
        /// Patient ids and amounts travel as parallel arrays, so index i of arrayPatients matches
        /// index i of montantsParPatient.
        /// </summary>
        public delegate bool AxWpfEventHandler(IVirementTP[] arrayVirementsTP, Int32[] arrayPatients, Int32[] montantsParPatient, int banque);
        /// <summary>
        /// Converts the view model's tuples into COM-visible VirementTP and VirementDetailTP
        /// objects, then waits synchronously for the COM subscriber's answer.
        /// </summary>
        private bool JCompoV3Manager_OnValidateVirementEventHandler(Int32 Montant, String Libelle, Int32 DateVirement, String Mutuelle,
            List<Tuple<Int32, Int32>> patientsCyvelix, List<Tuple<Int32, String, String, Int32>> detailEcritures, int banqueSelectionnee)
        {
            try
            {
                _logger.Information("JCompoV3Manager_OnValidateVirementEventHandler");

                // A missing detail list becomes empty, so the transfer carries a zero-length
                // VirementDetail array instead of null.
                if (detailEcritures == null)
                {
                    detailEcritures = new List<Tuple<Int32, String, String, Int32>>();
                }
                
                // VIREMENT
                VirementTP virementtp = new VirementTP()
                {
                    Montant = Montant,
                    Libelle = Libelle,
                    DateVirement = DateVirement,
                    Mutuelle = Mutuelle
                };
                // DETAIL VIREMENT
                List<VirementDetailTP> virementdetails = new List<VirementDetailTP>();
                // Tuple fields map in order: Item1 is the invoice number, Item2 the label, Item3
                // the piece and Item4 the amount.
                foreach (var detail in detailEcritures)
                {
                    virementdetails.Add(
                    new VirementDetailTP()
                    {
                        NumeroFacture = detail.Item1,
                        Libelle = detail.Item2,
                        Piece = detail.Item3,
                        Montant = detail.Item4
                    });
                }
                virementtp.VirementDetail = virementdetails.ToArray();

                // liste des ID patients cyvelix
                var arrayPatients = patientsCyvelix.Select(x => x.Item1).ToArray<Int32>();
                // Item1 and Item2 of each patient tuple are split into two arrays of equal length;
                // for example, [(12, 3000), (15, 4500)] gives patients [12, 15] and amounts [3000,
                // 4500]. A null patientsCyvelix throws above and ends in the catch, returning
                // false.
                var montantParPatient = patientsCyvelix.Select(x => x.Item2).ToArray<Int32>();

                // attente valeurs
                return OnValidateVirement?.Invoke(new VirementTP[] { virementtp }, arrayPatients, montantParPatient, banqueSelectionnee) ?? false;
            }
            catch(Exception e)
            {
                _logger.Error(e, "Erreur sur JCompoV3Manager_OnValidateVirementEventHandler");
                // Any exception, including one thrown by the COM subscriber, is reported to the
                // view model as false.
                return false;
            }
        }
        #endregion

        #region Questionnaire Médical

        #region TEST ESPACE QM
        public event MedicamentPatientEventHandler OnMedicamentPatient;
        /// <summary>
        /// The view model supplies a patient id and a window handle, and both reach the COM
        /// subscriber unchanged.
        /// </summary>
        public delegate bool MedicamentPatientEventHandler(UInt32 patientId, IntPtr handleWindow);
        private bool JCompoV3Manager_OnMedicamentPatientEventHandler(UInt32 patientId, IntPtr handle)
        {
            _logger.Information("JCompoV3Manager_OnMedicamentPatientEventHandler");
            // With no COM subscriber the answer is false. The two log lines bracket the
            // synchronous wait on the subscriber.
            bool result = OnMedicamentPatient?.Invoke(patientId, handle) ?? false;
            _logger.Information("FIN JCompoV3Manager_OnMedicamentPatientEventHandler");
            return result;
        }

        public event AllergiePatientEventHandler OnAllergiePatient;
        public delegate bool AllergiePatientEventHandler(UInt32 patientId, IntPtr handleWindow);
        private bool JCompoV3Manager_OnAllergiePatientEventHandler(UInt32 patientId, IntPtr handle)
        {
            _logger.Information("JCompoV3Manager_OnAllergiePatientEventHandler");
            bool result = OnAllergiePatient?.Invoke(patientId, handle) ?? false;
            _logger.Information("FIN JCompoV3Manager_OnAllergiePatientEventHandler");
            return result;
        }

        public event ListeMedicamentsPatientEventHandler OnGetListeMedicamentsPatient;
        public delegate string ListeMedicamentsPatientEventHandler(UInt32 patientId);
        private string JCompoV3Manager_OnListeMedicamentsPatientEventHandler(UInt32 patientId)
        {
            _logger.Information("JCompoV3Manager_OnListeMedicamentsPatientEventHandler");
            // The list comes back from the COM subscriber as one string. With no subscriber, or a
            // null answer, an empty string is returned.
            return OnGetListeMedicamentsPatient?.Invoke(patientId) ?? "";
        }

        public event ListeAllergiesPatientEventHandler OnGetListeAllergiesPatient;
        public delegate string ListeAllergiesPatientEventHandler(UInt32 patientId);
        private string JCompoV3Manager_OnListeAllergiesPatientEventHandler(UInt32 patientId)
        {
            _logger.Information("JCompoV3Manager_OnListeAllergiesPatientEventHandler");
            return OnGetListeAllergiesPatient?.Invoke(patientId) ?? "";
        }

        #endregion // TEST ESPACE QM

        #region questionnaire médical réel
        public void ShowQMedical(UInt32 cabinet, UInt32 patientId)
        {
            try
            {
                _logger.Information("ShowQMedical");

                // ouvrir le questionenmment médicale
                QMedicalWindow wnd = new QMedicalWindow(cabinet, patientId);
                // Cerner la fenetre mère
                var cyvelixProcesses = System.Diagnostics.Process.GetProcessesByName(CyvelixProcessName);
                if (cyvelixProcesses != null && cyvelixProcesses.Count() > 0)
                {
                    // fenêtre mère : logiciel compo
                    var cyvelixProcess = cyvelixProcesses.ToList().Find(p => p.MainWindowTitle == CyvelixProcessMainWindow);
                    if (cyvelixProcess != null)
                    {
                        IntPtr logicielCompoHandle = cyvelixProcess.MainWindowHandle;
                        // Mise en relation de Window1 avec sa fenêtre Owner
                        WindowInteropHelper hWindowInterop = new WindowInteropHelper(wnd);
                        hWindowInterop.Owner = logicielCompoHandle;

                    }
                }

                (wnd.DataContext as QMedicalViewModel).OnMedicamentPatientEventHandler += new QMedicalViewModel.ShowWindowEventHandler(JCompoV3Manager_OnMedicamentPatientEventHandler);
                (wnd.DataContext as QMedicalViewModel).OnAllergiePatientEventHandler += new QMedicalViewModel.ShowWindowEventHandler(JCompoV3Manager_OnAllergiePatientEventHandler);
                (wnd.DataContext as QMedicalViewModel).OnGetListeMedicamentsPatientEventHandler += new QMedicalViewModel.GetListeEventHandler(JCompoV3Manager_OnListeMedicamentsPatientEventHandler);
                (wnd.DataContext as QMedicalViewModel).OnGetListeAllergiesPatientEventHandler += new QMedicalViewModel.GetListeEventHandler(JCompoV3Manager_OnListeAllergiesPatientEventHandler);

                // While this dialog is open, the four handlers attached above forward the
                // medication and allergy window requests and list lookups to the matching COM
                // events. They are detached once it closes.
                wnd.ShowDialog();

                (wnd.DataContext as QMedicalViewModel).OnMedicamentPatientEventHandler -= new QMedicalViewModel.ShowWindowEventHandler(JCompoV3Manager_OnMedicamentPatientEventHandler);
                (wnd.DataContext as QMedicalViewModel).OnAllergiePatientEventHandler -= new QMedicalViewModel.ShowWindowEventHandler(JCompoV3Manager_OnAllergiePatientEventHandler);
                (wnd.DataContext as QMedicalViewModel).OnGetListeMedicamentsPatientEventHandler -= new QMedicalViewModel.GetListeEventHandler(JCompoV3Manager_OnListeMedicamentsPatientEventHandler);
                (wnd.DataContext as QMedicalViewModel).OnGetListeAllergiesPatientEventHandler -= new QMedicalViewModel.GetListeEventHandler(JCompoV3Manager_OnListeAllergiesPatientEventHandler);


                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception ex)
            {
                String sMessage = "Erreur sur la fenêtre du questionnaire médical.";
                _logger.Error(ex, sMessage);
            }
        }
        #endregion // questionnaire médical réel

        #region ESPACE ROSE

        /// <summary>
        /// Lancement de l'alerte patient
        /// </summary>
        /// <param name="patient"></param>
        /// <param name="dateQM"></param>
        public void ShowNotificationQMObsolete(String patient, String dateQM)
        {
            try
            {
                // Patient and date text go to the notification manager unchanged.
                QMedicalLib.NotificationQMManager.ShowNotification(patient, dateQM);
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch(Exception e)
            {
                String sMessage = "Erreur sur la fenêtre de notification d'un qm obsolete.";
                _logger.Error(e, sMessage);
            }
        }

        /// <summary>
        /// WelcomeQM
        /// </summary>
        public void ShowWelcomeNewQM(uint cabinet)
        {
            try
            {
                _logger.Information("ShowWelcomeNewQM");

                // Also runs on the dispatcher of the shared WPF application.
                (myApp ?? Application.Current).Dispatcher.Invoke(() =>
                {
                    // Follows the pattern of ShowWelcomeNewAgenda: built and shown on the shared
                    // Application's dispatcher and owned by the current process's main window.
                    WelcomeNewQMWindow wndWNQM = new WelcomeNewQMWindow(cabinet);

                    // Cerner la fenetre mère
                    var currentprocess = System.Diagnostics.Process.GetCurrentProcess();
                    if (currentprocess != null)
                    {
                        // fenêtre mère : logiciel compo
                        IntPtr logicielCompoHandle = currentprocess.MainWindowHandle;

                        // Mise en relation de Window1 avec sa fenêtre Owner
                        WindowInteropHelper hWindowInterop = new WindowInteropHelper(wndWNQM);
                        hWindowInterop.Owner = logicielCompoHandle;
                    }
                    
                    wndWNQM.ShowDialog();
                }
                );

                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception ex)
            {
                String sMessage = "Erreur sur la fenêtre de présentation du nouveau QM.";
                _logger.Error(ex, sMessage);
            }
        }


        #endregion // ESPACE ROSE
        #endregion // QM


        #endregion // IJCompoV3Manager
        #region Fonctions Publics

        /// <summary>
        /// Sous les principes de l'extension Compo, il faut tout passer par la registry pour qu'un programme tiers appelle la DLL.
        /// </summary>
        /// <param name="key"></param>
        [ComRegisterFunction]
        public static void RegisterClass(String key)
        {
            // The registration call passes a key such as HKEY_CLASSES_ROOT\CLSID\{guid}. Removing
            // the prefix leaves CLSID\{guid}, a path relative to Registry.ClassesRoot.
            StringBuilder sb = new StringBuilder(key);
            sb.Replace(@"HKEY_CLASSES_ROOT\", "");

            // Create the 'Control' key - this allows it to show up in
            // the ActiveX control container 
            RegistryKey ctrl = Registry.ClassesRoot.OpenSubKey(sb.ToString(), true);
            RegistryKey k;

            // CreateSubKey returns an open key, which is closed at once because only the key's
            // existence is needed.
            ctrl.CreateSubKey("Control").Close();
            // Next create the CodeBase entry - needed if not string named and GACced.
            k = ctrl.OpenSubKey("InprocServer32", true);
            k.SetValue("CodeBase", Assembly.GetExecutingAssembly().CodeBase);
            k.Close();

            ctrl.Close();
        }

        [ComUnregisterFunction]
        public static void UnregisterClass(String key)
        {
            StringBuilder sb = new StringBuilder(key);
            sb.Replace(@"HKEY_CLASSES_ROOT\", "");

            RegistryKey ctrl = Registry.ClassesRoot.OpenSubKey(sb.ToString(), true);
            // Unregistering a class whose key is already gone does nothing.
            if (ctrl == null)
                return;
            // The false arguments keep these deletes from throwing when the subkey or the value is
            // absent.
            ctrl.DeleteSubKey("Control", false);
            RegistryKey k = ctrl.OpenSubKey("InprocServer32", true);
            k.DeleteValue("CodeBase", false);
            k.Close();
            ctrl.Close();
        }
        #endregion

        #region Fonctions Privées


        /// <summary>
        /// Récupère un string du message de l'exception
        /// </summary>
        /// <param name="ex">Exception</param>
        /// <returns>Message de l'exception</returns>
        private String GetExceptionMessage(Exception ex)
        {
            // Only the first level of InnerException is appended. For example, outer "A" wrapping
            // "B", which wraps "C", yields "A" and "B" on two lines.
            String errorMessage = ex.Message;
            if (ex.InnerException != null)
            {
                errorMessage += Environment.NewLine + ex.InnerException.Message;
            }
            return errorMessage;
        }
        #endregion
    }
}
