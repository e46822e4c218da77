/*
 * Holds window-wide state shared across all open PDF tabs: every added PDF path, the de-duplicated
 * address list, the selected recipients, the subject and the printer used for printing all tabs.
 * The window adds to these collections each time a tab is created and clears them when it hides.
 * The send-all command attaches every listed PDF to one mail, with the selected addresses as
 * recipients.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using CalbeVo.Net;
using PdfViewerLib.Logging;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace PdfViewerLib.ViewModels
{
    public class MainWindowViewModel : ViewModelBase
    {
        private static readonly ILog Logger = LogProvider.GetCurrentClassLogger();
        
        /// <summary>
        /// Collections are created up front so the window can add to them without null checks;
        /// Subject and PrinterSelected start null and are filled by the first tab that supplies
        /// them.
        /// </summary>
        public MainWindowViewModel()
        {
            //Init
            _listeEmail = new ObservableCollection<EmailViewModel>();
            _listeDocumentPdf = new ObservableCollection<string>();
            
        }


        private ObservableCollection<EmailViewModel> _listeEmail;
        public ObservableCollection<EmailViewModel> ListeEmail
        {
            get { return _listeEmail; }
            set
            {
                _listeEmail = value;
                base.RaisePropertyChanged(() => ListeEmail);
            }
        }

        /// <summary>
        /// One path per added tab, in the order added; duplicate paths are kept and each one is
        /// attached.
        /// </summary>
        private ObservableCollection<string> _listeDocumentPdf;
        public ObservableCollection<string> ListeDocumentPdf
        {
            get { return _listeDocumentPdf; }
            set
            {
                _listeDocumentPdf = value;
                base.RaisePropertyChanged(() => ListeDocumentPdf);
            }
        }

        private string _subject;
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
        /// Recipients for the combined mail; the window preselects the first new address only while
        /// this collection is empty.
        /// </summary>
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
        /// Printer used when printing all tabs; the window takes it from the first module tab that
        /// supplies one.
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

        private RelayCommand _sendAllByEmailCommand;
        public ICommand SendAllByEmailCommand
        {
            get
            {
                if (_sendAllByEmailCommand == null)
                    _sendAllByEmailCommand = new RelayCommand(() => { OnSendAllByEmail(); } );

                return _sendAllByEmailCommand;
            }
        }


        #region Methods

        /// <summary>
        /// Builds a single mail carrying every path in ListeDocumentPdf as an attachment and every
        /// selected address as a To recipient, then opens the send popup.
        /// </summary>
        private void OnSendAllByEmail()
        {
            try
            {
                Email emailService = new Email(false);
                // All returns at the first false, so the lambda returns true to attach every path.
                ListeDocumentPdf.All(x => 
                {
                    emailService.AddAttachment(x);
                    return true;
                });
                
                if (EmailsSelected != null && EmailsSelected.Count > 0)
                    EmailsSelected.All(x =>
                    {
                        emailService.AddRecipientTo(x.Email);
                        return true;
                    });
               
                int result = emailService.SendWithPopup(Subject, "Bonjour");
                // A result of -1 means no usable default mail client, shown as an error dialog
                // through the "PDF_VIEWER" messenger token.
                if (result == -1)
                {
                    var msg = "Il n’existe aucun client de messagerie par défaut, ou celui utilisé actuellement ne peut pas satisfaire la demande de messagerie.";
                    Messenger.Default.Send<JCFrameworkUILib.MessageBox.JCDialogMessage>(new JCFrameworkUILib.MessageBox.JCDialogErrorMessage(msg, "Cyvelix Pdf Viewer"), "PDF_VIEWER");
                }
            }
            catch (Exception e)
            {
                // Any failure is logged and replaced by a generic error dialog, so the exception
                // does not escape the command.
                Logger.ErrorException("Erreur sur OnSendAllByEmail ", e);
                Messenger.Default.Send<JCFrameworkUILib.MessageBox.JCDialogMessage>(new JCFrameworkUILib.MessageBox.JCDialogErrorMessage("Une erreur est survenue à l'envoi de votre email", "Cyvelix Pdf Viewer"), "PDF_VIEWER");

            }
        }

        #endregion

    }
}
