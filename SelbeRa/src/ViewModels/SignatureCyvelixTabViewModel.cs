/*
 * Runs the signing of a PDF on a tablet. The constructor copies the tablet list from DeviceManager
 * and preselects the first available tablet. The two sign commands store the zones drawn on the
 * PDF. SendPdfAsync creates or reuses a CyvelixTabSession, binds it to the tablet and sends the
 * PDF; ReceivePdfAsync then fetches the signed copy through that same Session, so sending must
 * come first. Close unbinds and deletes the session before asking the view to close. Failures show
 * a dialog, and exceptions end up in Error as an AggregateException.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using JCFrameworkUILib.MessageBox;
using SelbeRa.Helpers;
using SelbeRa.Logging;
using SelbeRa.Managers;
using SelbeRa.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SelbeRa.ViewModels
{
    /// <summary>
    /// Signature of a PDF on a CyvelixTab tablet: the zones drawn on the PDF are kept, the PDF is
    /// sent in a new session bound to the chosen tablet, and the signed PDF is received back into
    /// FilenamePDFSigned. Errors go to Error (shown through AggregateExceptionToStringConverter).
    /// </summary>
    public class SignatureCyvelixTabViewModel : ViewModelBase
    {
        private static readonly ILog Logger = LogProvider.GetCurrentClassLogger();
        /// <summary>
        /// Error dialogs are sent with this Messenger token, so only receivers registered with it
        /// get them.
        /// </summary>
        public static readonly string TOKEN = "SIGNATURE";
        private static readonly string TITLE = "CyvelixTab: Signature de document PDF";

        public SignatureCyvelixTabViewModel()
        {
            // DeviceManager.Devices holds the result of the last GetList; if GetList was never
            // called, the list is empty and no tablet is selected.
            Devices = new ObservableCollection<Device>(DeviceManager.Devices);
            SelectedDevice = Devices.FirstOrDefault(d => d.available);
        }

        public string FilenamePDF { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string Title { get; set; }

        public ObservableCollection<Device> Devices { get; private set; }

        private Device _selectedDevice;
        public Device SelectedDevice
        {
            get { return _selectedDevice; }
            set { Set(ref _selectedDevice, value); }
        }

        public SignatureBox SignBoxPatient { get; private set; }
        public SignatureBox SignBoxPraticien { get; private set; }

        public CyvelixTabSession Session { get; private set; }

        private bool _isBusy;
        public bool IsBusy
        {
            get { return _isBusy; }
            set { Set(ref _isBusy, value); }
        }

        private bool _isPdfSent;
        public bool IsPdfSent
        {
            get { return _isPdfSent; }
            set { Set(ref _isPdfSent, value); }
        }

        private bool _isPdfReceive;
        public bool IsPdfReceive
        {
            get { return _isPdfReceive; }
            set { Set(ref _isPdfReceive, value); }
        }

        private string _filenamePDFSigned;
        public string FilenamePDFSigned
        {
            get { return _filenamePDFSigned; }
            set { Set(ref _filenamePDFSigned, value); }
        }

        private AggregateException _error;
        public AggregateException Error
        {
            get { return _error; }
            set { Set(ref _error, value); }
        }

        /// <summary>
        /// Both sign commands run OnSign, so the zone that gets set depends on the parameter's
        /// IsPatient, not on which command ran.
        /// </summary>
        private RelayCommand<SignatureViewModel> _signPatientCommand;
        public ICommand SignPatientCommand
        {
            get { return _signPatientCommand ?? (_signPatientCommand = new RelayCommand<SignatureViewModel>(OnSign)); }
        }

        private RelayCommand<SignatureViewModel> _signPraticienCommand;
        public ICommand SignPraticienCommand
        {
            get { return _signPraticienCommand ?? (_signPraticienCommand = new RelayCommand<SignatureViewModel>(OnSign)); }
        }

        private RelayCommand _sendPdfCommand;
        public ICommand SendPdfCommand
        {
            get { return _sendPdfCommand ?? (_sendPdfCommand = new RelayCommand(async () => await SendPdfAsync())); }
        }

        private RelayCommand _receivePdfCommand;
        public ICommand ReceivePdfCommand
        {
            get { return _receivePdfCommand ?? (_receivePdfCommand = new RelayCommand(async () => await ReceivePdfAsync())); }
        }

        private RelayCommand _validateCommand;
        public ICommand ValidateCommand
        {
            get { return _validateCommand ?? (_validateCommand = new RelayCommand(() => Close(true))); }
        }

        private void OnSign(SignatureViewModel sign)
        {
            if (sign == null)
                return;
            // A null signBox clears the zone it targets.
            if (sign.IsPatient)
                SignBoxPatient = sign.signBox;
            else
                SignBoxPraticien = sign.signBox;
        }

        /// <summary>
        /// Opens a session for the patient, binds it to the chosen tablet and sends the PDF with
        /// its zones. The patient zone is required.
        /// </summary>
        public async Task<bool> SendPdfAsync()
        {
            // Only the patient zone is checked; the practitioner zone may be null when the PDF is
            // sent.
            if (SignBoxPatient == null)
            {
                ShowError("Veuillez dessiner la zone de signature du patient.");
                return false;
            }
            if (SelectedDevice == null || !SelectedDevice.available)
            {
                ShowError("Aucune tablette CyvelixTab disponible.");
                return false;
            }

            IsBusy = true;
            // Clears the error of an earlier attempt.
            Error = null;
            try
            {
                IsPdfSent = await Task.Run(() =>
                {
                    // A resend reuses the session of an earlier attempt; a SessionId of 0 means
                    // the session has not yet been created on the server.
                    CyvelixTabSession session = Session ?? new CyvelixTabSession();
                    if (session.SessionId == 0 &&
                        !session.CreateSession(SessionHelper.CreateCabinet(), new List<PatientBase> { SessionHelper.CreatePatient(LastName, FirstName, Title) }))
                        return false;
                    // The session is stored before binding, so Close still ends it when the bind
                    // or the send fails.
                    Session = session;
                    // Binds only when the tablet changed. For example, a second send to tablet A
                    // skips this call, while picking tablet B calls BindToDevice(B).
                    if (session.DeviceBind != SelectedDevice.id && !session.BindToDevice(SelectedDevice.id))
                        return false;
                    // The content id is the file name without its extension. ReceivePdfAsync
                    // recomputes it from FilenamePDF, so FilenamePDF must not change between
                    // sending and receiving.
                    return session.SendPdfFile(SessionHelper.PatientId, SessionHelper.GetContentId(FilenamePDF), FilenamePDF, SignBoxPatient, SignBoxPraticien);
                });
                if (!IsPdfSent)
                    ShowError("Le document n'a pas pu être envoyé à la tablette.");
            }
            catch (AggregateException ae)
            {
                // Awaiting rethrows the task's inner exception, so an AggregateException reaches
                // this catch only when the code in the task throws one itself.
                Logger.ErrorException("Erreur sur l'envoi du pdf", ae);
                Error = ae;
            }
            catch (Exception ex)
            {
                Logger.ErrorException("Erreur sur l'envoi du pdf", ex);
                // Wrapped so that Error always holds an AggregateException.
                Error = new AggregateException(ex);
            }
            finally
            {
                IsBusy = false;
            }
            // After an exception IsPdfSent is not assigned, so it keeps the value from the
            // previous send.
            return IsPdfSent;
        }

        /// <summary>
        /// Receives the signed PDF of the document sent; FilenamePDFSigned then holds its path.
        /// </summary>
        public async Task<bool> ReceivePdfAsync()
        {
            // Returns false, with no message, until a send has succeeded.
            if (Session == null || !IsPdfSent)
                return false;

            IsBusy = true;
            try
            {
                // Awaited directly rather than through Task.Run.
                IsPdfReceive = await Session.GetSignedPDF(SessionHelper.PatientId, SessionHelper.GetContentId(FilenamePDF));
                if (IsPdfReceive)
                    FilenamePDFSigned = Session.TempoFilePdfSigned;
                else
                    ShowError("Le document signé n'a pas pu être reçu.");
            }
            catch (Exception ex)
            {
                Logger.ErrorException("Erreur sur la réception du pdf signé", ex);
                // An AggregateException is kept as it is; any other exception is wrapped.
                Error = ex as AggregateException ?? new AggregateException(ex);
            }
            finally
            {
                IsBusy = false;
            }
            return IsPdfReceive;
        }

        /// <summary>
        /// Ends the session on the server and closes the window with the given result.
        /// </summary>
        public void Close(bool result)
        {
            try
            {
                if (Session != null)
                {
                    // If unbinding throws, DeleteSession is skipped; the exception is only logged
                    // and the window still closes.
                    if (Session.DeviceBind != Guid.Empty)
                        Session.UnbindToDevice(Session.DeviceBind);
                    Session.DeleteSession();
                }
            }
            catch (Exception ex)
            {
                Logger.ErrorException("Erreur sur la fermeture de la session", ex);
            }
            // Sent even when ending the session failed.
            Messenger.Default.Send(new JCloseMessage(result, this));
        }

        private void ShowError(string message)
        {
            Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage(this, message, TITLE, null), TOKEN);
        }
    }
}
