/*
 * Holds the state of one PDF tab. That state is the file path, the addresses offered for sending,
 * the selected recipients, the subject, the printer name and DEVMODE, and how many times to print.
 * The hosting window fills these properties after construction and reads NbPrintAsk and
 * PrinterDevMode back when printing all tabs. Each setter stores the value and raises a change
 * notification for binding. The email command attaches this one file and opens the mail helper,
 * and failures reach the user as dialog messages under the "PDF_VIEWER" token, which the window
 * displays.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using CalbeVo.Net;
using PdfViewerLib.Logging;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Printing;
using System.Windows.Input;


namespace PdfViewerLib.ViewModels
{
    public class CyvelixPdfViewerViewModel : ViewModelBase
    {
        private static readonly ILog Logger = LogProvider.GetCurrentClassLogger();

        public CyvelixPdfViewerViewModel()
        {
            Logger.Info("CyvelixPdfViewerViewModel");

            // Sample values only fill the designer preview; at run time these properties start
            // empty and are set by the window after construction.
            if (IsInDesignMode)
            {
                _filenamePDF = @"C:\juliew\pdf\MAJ\Cyvelix_UPD333_16_02.pdf";
                _listeEmail = new ObservableCollection<EmailViewModel>()
                {
                    new EmailViewModel() { Email = "titi@point.example", Libelle= "toto@point.example",},
                    new EmailViewModel() { Email = "titi : titi@point.example", Libelle= "titi@point.example",},
                    new EmailViewModel() { Email = "tata : tata@point.example", Libelle= "tata@point.example",},
                };
                _subject = "test pdf by email";
            }

            // The printer starts as the system default queue name. If no default queue can be
            // read, the exception is logged and PrinterSelected stays null.
            try
            {
                PrintQueue defaultPrinter = LocalPrintServer.GetDefaultPrintQueue();
                _printerSelected = defaultPrinter.Name;
            }
            catch (Exception e)
            {
                Logger.Info("CTOR CyvelixPdfViewerViewModel");
                Logger.ErrorException("Erreur sur OnSendAllByEmail ", e);
            }
        }

        private string _filenamePDF = string.Empty;
        public string FilenamePDF
        {
            get { return _filenamePDF; }
            set
            {
                _filenamePDF = value;
                base.RaisePropertyChanged(() => FilenamePDF);
            }
        }

        private ObservableCollection<EmailViewModel> _listeEmail = new ObservableCollection<EmailViewModel>();
        public ObservableCollection<EmailViewModel> ListeEmail
        {
            get { return _listeEmail; }
            set
            {
                _listeEmail = value;
                base.RaisePropertyChanged(() => ListeEmail);
            }
        }

        private string _subject = string.Empty;
        public string Subject
        {
            get { return _subject; }
            set
            {
                _subject = value;
                base.RaisePropertyChanged(() => Subject);
            }
        }

        /// <summary>
        /// Printer name for this tab; null when the default queue could not be read in the
        /// constructor and nothing set it later.
        /// </summary>
        private string _printerSelected;
        public string PrinterSelected
        {
            get { return _printerSelected; }
            set
            {
                _printerSelected = value;
                base.RaisePropertyChanged(() => PrinterSelected);
            }
        }

        /// <summary>
        /// Number of times the window calls Print for this tab's document when printing all tabs;
        /// zero or less means this tab prints nothing.
        /// </summary>
        private int _nbPrintAsk;
        public int NbPrintAsk
        {
            get { return _nbPrintAsk; }
            set
            {
                _nbPrintAsk = value;
                base.RaisePropertyChanged(() => NbPrintAsk);
            }
        }

        private string _moduleSource;
        public string ModuleSource
        {
            get { return _moduleSource; }
            set
            {
                _moduleSource = value;
                base.RaisePropertyChanged(() => ModuleSource);
            }
        }

        private ObservableCollection<EmailViewModel> _emailsSelected = new ObservableCollection<EmailViewModel>();
        public ObservableCollection<EmailViewModel> EmailsSelected
        {
            get { return _emailsSelected; }
            set
            {
                _emailsSelected = value;
                base.RaisePropertyChanged(() => EmailsSelected);
            }
        }

        /// <summary>
        /// Printer configuration loaded for the module; the window compares its dmDeviceName with
        /// the window's selected printer to pick which tab's settings to apply.
        /// </summary>
        private JCFrameworkUILib.Helpers.PrinterSettings.DEVMODE _printerDevMode;
        public JCFrameworkUILib.Helpers.PrinterSettings.DEVMODE PrinterDevMode
        {
            get { return _printerDevMode; }
            set
            {
                _printerDevMode = value;
                base.RaisePropertyChanged(() => PrinterDevMode);
            }
        }

        private RelayCommand _sendByEmailCommand;
        public ICommand SendByEmailCommand
        {
            get
            {
                // The command is created on first read and reused afterwards, so every binding
                // gets the same instance.
                if (_sendByEmailCommand == null)
                    _sendByEmailCommand = new RelayCommand(() => { OnSendByEmail(); });

                return _sendByEmailCommand;
            }
        }


        #region Methods

        /// <summary>
        /// Attaches FilenamePDF, adds every selected address as a To recipient, and opens the mail
        /// client's send popup with the subject and a fixed greeting as body.
        /// </summary>
        private void OnSendByEmail()
        {
            try
            {
                Email emailService = new Email(false);
                emailService.AddAttachment(this.FilenamePDF);

                // All stops at the first false, so the lambda returns true to visit every selected
                // address; with no selection the mail opens without recipients.
                if (EmailsSelected != null && EmailsSelected.Count > 0)
                    EmailsSelected.All(x =>
                    {
                        emailService.AddRecipientTo(x.Email);
                        return true;
                    });

                int result = emailService.SendWithPopup(Subject, "Bonjour");
                // A result of -1 means no usable default mail client; it is reported as an error
                // dialog, which the window shows through its "PDF_VIEWER" registration.
                if (result == -1)
                {
                    var msg = "Il n’existe aucun client de messagerie par défaut, ou celui utilisé actuellement ne peut pas satisfaire la demande de messagerie.";
                    Messenger.Default.Send<JCFrameworkUILib.MessageBox.JCDialogMessage>(new JCFrameworkUILib.MessageBox.JCDialogErrorMessage(msg, "Cyvelix Pdf Viewer"), "PDF_VIEWER");
                }
            }
            catch (Exception e)
            {
                // Any exception while building or sending is logged, and the user gets a generic
                // error dialog instead of the exception leaving the command.
                Logger.ErrorException("Erreur sur OnSendByEmail ", e);
                Messenger.Default.Send<JCFrameworkUILib.MessageBox.JCDialogMessage>(new JCFrameworkUILib.MessageBox.JCDialogErrorMessage("Une erreur est survenue à l'envoi de votre email", "Cyvelix Pdf Viewer"), "PDF_VIEWER");
            }
        }

        #endregion
    }
}
