/*
 * View model for a form that collects a patient's mobile phone and email, then asks the DMP
 * session service to reset the patient's credentials for the INSC identifier. Attribute-driven
 * validation runs through IValidationService, with each contact property validating itself when
 * changed. The reset command sets DMPPending, which disables IsResetEnabel while a request is in
 * flight. The service call finishes on a continuation that clears DMPPending on the UI thread. On
 * success it opens the returned PDF URL; otherwise it shows an error dialog.
 */
using GalaSoft.MvvmLight.Command;
using LordaLin.Services;
using Cyvelix.WebApi.Client.Services.DMP;
using CommonServiceLocator;
using System.Timers;
using System.ComponentModel.DataAnnotations;
using System.Text;
using Cyvelix.Presentation.Controls;
using Cyvelix.Presentation.Managers;
using PeltaTro.DMP;
using System;

namespace LordaLin.ViewModel.DMP
{
    public class DMPResetPatientCreditentialViewModel : ValidationViewModelBase
    {
        private readonly IValidationService _validServ;
        private readonly IDMPSessionService _dmpServ;
        private readonly IDMPNotifyService _dmpErrorNotifService;
        private readonly IWindowInteropHelperService _windowInteropHelperService;

        private string _phoneMobile;
        private string _email;
        private bool _pending;
        private string _insc;

        private RelayCommand _resetCredit;

        #region Implementation

        /// <summary>
        /// Services come from the global ServiceLocator, so they must be registered before this
        /// view model is created, including through DMPViewModel's conversion.
        /// </summary>
        public DMPResetPatientCreditentialViewModel()
        {
            _validServ = ServiceLocator.Current.GetInstance<IValidationService>();
            _dmpServ = ServiceLocator.Current.GetInstance<IDMPSessionService>();
            _dmpErrorNotifService = ServiceLocator.Current.GetInstance<IDMPNotifyService>();
            _windowInteropHelperService = ServiceLocator.Current.GetInstance<IWindowInteropHelperService>();
        }

        /// <summary>
        /// The command is built once and cached in _resetCredit. DMPPending is set before
        /// validation so the reset action is disabled at once, and every path that does not start a
        /// request clears it again.
        /// </summary>
        public RelayCommand ResetCreditentialDMPCommand => _resetCredit ?? (_resetCredit = new RelayCommand(() =>
                                                             {
                                                                 DMPPending = true;
                                                                 if (_validServ.Validate(this))
                                                                 {
                                                                     _ = _dmpServ?.ResetDMPCreditential(INSC, String.IsNullOrWhiteSpace(this.Mobilephone) ? this.Email : "", this.Mobilephone, true).ContinueWith(tresult =>
                                                                     {
                                                                         // The continuation may run off the UI thread, so the
                                                                         // bound DMPPending flag is reset through the
                                                                         // dispatcher.
                                                                         GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() => DMPPending = false);
                                                                         // A faulted or cancelled task has no result, so it
                                                                         // reaches the error handling with the generic message.
                                                                         if (tresult != null)
                                                                         {
                                                                             var result = tresult.Exception == null && !tresult.IsCanceled ? tresult.Result : null;
                                                                             // Success needs a result with a non-null Value whose
                                                                             // Status is OK; any other outcome goes to the error
                                                                             // dialog.
                                                                             if (result != null && result.Value != null && result.Value.Status == Status.OK)
                                                                             {
                                                                                 // Hands the returned PdfFileURL to Process.Start,
                                                                                 // which opens it with the system's default handler.
                                                                                 System.Diagnostics.Process.Start(result.Value.PdfFileURL);
                                                                             }
                                                                             else
                                                                             {
                                                                                 var msg = new StringBuilder();
                                                                                 // A service error supplies two lines, its
                                                                                 // description then its details. Without one,
                                                                                 // including the faulted or cancelled case, a fixed
                                                                                 // French message is used.
                                                                                 if (result?.Err != null)
                                                                                 {
                                                                                     msg.AppendLine(result.Err.Description);
                                                                                     msg.AppendLine(result.Err.Details);
                                                                                 }
                                                                                 else
                                                                                 {
                                                                                     msg.AppendLine(@"Echec lors de récupération du document des secrets");
                                                                                 }
                                                                                 // The dialog is raised on the UI thread and is owned
                                                                                 // by the CarteVitaleWindow handle, or by IntPtr.Zero
                                                                                 // when the interop service is missing or returns
                                                                                 // nothing.
                                                                                 GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() => MessageControlManager.ShowJDialog(_windowInteropHelperService?.GetWindowHandle(WindowName.CarteVitaleWindow) ?? System.IntPtr.Zero, "Erreur DMP", msg.ToString(), MsgType.Normal, new MsgResponse[] { MsgResponse.Ok }, MsgResponse.Ok));
                                                                             }
                                                                         }
                                                                     });
                                                                 }
                                                                 else
                                                                 {
                                                                     // When validation fails no request is started, so
                                                                     // the pending flag is cleared here to re-enable the
                                                                     // action.
                                                                     DMPPending = false;
                                                                 }
                                                             }));

        #endregion Implementation

        #region Validation des champs du formulaire

        /// <summary>
        /// Set is called with broadcast disabled. Only when the value really changes is this one
        /// property re-validated. IsResetEnabel is re-notified only if that validation passes, even
        /// though NeedOneInfoAtLeast reads the field directly.
        /// </summary>
        [VMPropertyValidation(ValidationKind.Phone)]
        [Display(Name = "Téléphone portable")]
        public string Mobilephone
        {
            get { return _phoneMobile; }
            set
            {
                if (this.Set(ref _phoneMobile, value, false) && _validServ.Validate(this, nameof(Mobilephone)))
                {
                    this.RaisePropertyChanged(() => IsResetEnabel);
                }
            }
        }

        [VMPropertyValidation(ValidationKind.RegEx, RegEx = @"^[a-zA-Z0-9.!#$%&'*+/=?^_`{|}~-]+@[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9])?(?:\.[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9])?)+$")]
        [ValidationText(ValidationKind.RegEx, "Format de l'email erroné.")]
        public string Email
        {
            get { return _email; }
            set
            {
                if (this.Set(ref _email, value, false) && _validServ.Validate(this, nameof(Email)))
                {
                    this.RaisePropertyChanged(() => IsResetEnabel);
                }
            }
        }

        /// <summary>
        /// Validated to equal true, so the form needs at least one non-blank contact. With both
        /// fields null or whitespace this is false and validation fails.
        /// </summary>
        [VMPropertyValidation(ValidationKind.Equal, Value = true)]
        public bool NeedOneInfoAtLeast => !String.IsNullOrWhiteSpace(_email) || !String.IsNullOrWhiteSpace(_phoneMobile);

        /// <summary>
        /// Active la réalisation d'une action.
        /// </summary>
        public bool IsResetEnabel => NeedOneInfoAtLeast && !this.DMPPending;

        /// <summary>
        /// Informe l'interface 
        /// </summary>
        public bool DMPPending
        {
            get { return _pending; }
            set
            {
                // IsResetEnabel is re-notified only when the pending flag actually changes value.
                if (this.Set(ref _pending, value))
                    this.RaisePropertyChanged(() => IsResetEnabel);
            }
        }

        /// <summary>
        /// Patient identifier passed to the reset call; DMPViewModel fills it from the merged
        /// card's ISNC.
        /// </summary>
        public string INSC
        {
            get { return _insc; }
            set { this.Set(ref _insc, value); }
        }

        #endregion Validation des champs du formulaire
    }
}
