using System;
using System.Text;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using CalbeVo.Diagnostic;
using PeltaTro.DMP;
using Cyvelix.Presentation.Controls;
using Cyvelix.Presentation.Managers;
using Cyvelix.WebApi.Client.Services;
using Cyvelix.WebApi.Client.Services.DMP;
using CommonServiceLocator;
using LordaLin.Services;

namespace LordaLin.ViewModel.DMP
{
    /// <summary>
    /// ViewModel Display and update the authorization of the Doctor about the DMP of the patient
    /// </summary>
    public class DMPAuthorizationViewModel : ViewModelBase
    {
        #region attributes [PRIVATE]
        private readonly IDMPSessionService _dmpServ;
        private readonly IDMPNotifyService _dmpErrorNotifService;
        private readonly IWindowInteropHelperService _windowInteropHelperService;

        private DMPState _status = DMPState.NotDefined;
        private bool _authorized;
        private bool _treatingPractitionnerGranted;
        private bool _pending;
        private string _insc;
        private RelayCommand _updatAuthDMPCommand; 
        #endregion

        #region Constructor [PUBLIC]

        public DMPAuthorizationViewModel()
        {
            // Retrieve the DMP service
            _dmpServ = ServiceLocator.Current.GetInstance<IDMPSessionService>();
            _dmpErrorNotifService = ServiceLocator.Current.GetInstance<IDMPNotifyService>();

            // Retrieve the Window service interop helper
            _windowInteropHelperService = ServiceLocator.Current.GetInstance<IWindowInteropHelperService>();
        }
        #endregion

        #region properties [PUBLIC]

        /// <summary>
        /// Status of the DMP consent of the patient
        /// </summary>
        public DMPState DMPStatus
        {
            get => _status;
            set => Set(ref _status, value);
        }
        
        /// <summary>
        /// IS the Doctor actually authorized to consult the DMP of the patient? (true = yes, false = no)
        /// </summary>
        public bool IsDMPAuthorizedForMe
        {
            get => _authorized;
            set => Set(ref _authorized, value);
        }

        /// <summary>
        /// Is the DMP session belongs to a practitionner that own the right to be a DMP treating practitionner?
        /// </summary>
        public bool IsAbleTobTreatingPractitionner => _dmpServ.GetAbilityToBeTreatingPrat();

        /// <summary>
        /// Is the Doctor actually treating in the patient's DMP? (true = yes, false = no)
        /// </summary>
        public bool IsDMPTreatingRightGranted
        {
            get => _treatingPractitionnerGranted;
            set => Set(ref _treatingPractitionnerGranted, value);
        }

        /// <summary>
        /// Pending status of the modification apply to the DMP.
        /// Frequentely update during the update process
        /// </summary>
        public bool DMPPending
        {
            get => _pending;
            set => Set(ref _pending, value);
        }

        /// <summary>
        /// Number of the patient
        /// </summary>
        public string INSC
        {
            get => _insc;
            set => Set(ref _insc, value);
        }

        /// <summary>
        /// Command that update the authorization to access to the DMP
        /// </summary>
        public RelayCommand UpdatAuthDMPCommand => _updatAuthDMPCommand ?? (_updatAuthDMPCommand = new RelayCommand(() =>
        {
            // Cleared only from the continuation, so it stays true for the whole service call,
            // whatever the result.
            DMPPending = true;
            // The checkbox values are sent as they stand. An unchecked authorization maps to
            // Forbid, and the treating-practitioner flag goes through unchanged.
            _dmpServ?.UpdateDMPAccess(INSC, (IsDMPAuthorizedForMe) ? AuthAction.Add : AuthAction.Remove, IsDMPTreatingRightGranted).ContinueWith(tresult =>
            {
                // The continuation may run off the UI thread, so bound properties and the dialog
                // are marshalled through the dispatcher.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    DMPPending = false;
                });


                // A null result is treated as success and goes on to the refresh message. Only an
                // explicit false result shows an error.
                var result = tresult.Result;
                if(result != null && !result.Value)
                {
                    var msg = new StringBuilder();
                    // When the service gives error details, its description and details replace
                    // the generic message.
                    if (result.Err != null)
                    {
                        msg.AppendLine(result.Err.Description);
                        msg.AppendLine(result.Err.Details);
                    }
                    else { msg.AppendLine("Echec lors de la mise à jour des autorisation d'accès au DMP"); }

                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        // Parents the dialog to the health card window when its handle can be
                        // found, and uses IntPtr.Zero otherwise.
                        MessageControlManager.ShowJDialog(_windowInteropHelperService?.GetWindowHandle(WindowName.CarteVitaleWindow) ?? IntPtr.Zero, "Erreur DMP", msg.ToString(), MsgType.Error, new[] { MsgResponse.Ok }, MsgResponse.Ok);
                    });
                    return;
                }

                // Sent only after a successful update, so listeners reload the status for this
                // INSC.
                MessengerInstance.Send(new RefreshStatus(INSC));

            });
        }));
        #endregion

        #region Casts [PUBLIC]

        /// <summary>
        /// Convert a status resut into a ViewModel
        /// </summary>
        public static implicit operator DMPAuthorizationViewModel(DMPStatusResultIC resultIc)
        {
            try
            {
                #region Récup statut DMP

                var retVal = new DMPAuthorizationViewModel();

                // A missing or errored result still returns a view model, with the Error state, so
                // callers get a usable object for display.
                if (resultIc == null || resultIc.Status == Status.ERROR)
                {
                    retVal.DMPStatus = DMPState.Error;
                    return retVal;
                }
                #region Convert statut du back en statut du fron
                // Maps by enum name. A back-end status with no DMPState member of the same name
                // throws and ends in the catch below, which returns null.
                retVal.DMPStatus = (DMPState)Enum.Parse(typeof(DMPState), resultIc.StatusInfo.Status.ToString());
                #endregion Convert statut du back en statut du fron

                // Authorization code 5 means not authorized, and any other code means authorized.
                retVal.IsDMPAuthorizedForMe = (resultIc.StatusInfo.Authorization.Equals(5))?false:true;

                // Any positive IsTreatingPrat value counts as treating rights granted.
                retVal.IsDMPTreatingRightGranted = (resultIc.IsTreatingPrat>0)?true:false;

                retVal.INSC = resultIc.StatusInfo.AdminInf.INS.Ins;

                return retVal;

                #endregion Récup statut DMP
            }
            catch (Exception ex)
            {
                // The logging call is wrapped in its own try, so a failure to resolve or use the
                // logger cannot escape the conversion.
                try
                {
                    ServiceLocator.Current.GetInstance<ILogManager>()?.Error("DMPAuthorizationViewModel - Conversion DMPStatusResultIC => DMPAuthorizationViewModel", ex);
                }
                catch   
                {
                }

                // Callers must handle a null result when conversion fails, unlike the Error-state
                // object returned for a null or errored input.
                return null;
            }
        }

        /// <summary>
        /// Convert a status DMP into it ViewModel
        /// </summary>
        public static implicit operator DMPAuthorizationViewModel(DMPState state)
        {
            try
            {
                // Builds through the constructor, which resolves services from the service
                // locator. That resolution is the step that can throw here.
                return new DMPAuthorizationViewModel() { DMPStatus = state };
            }
            catch (Exception ex)
            {
                try
                {
                    ServiceLocator.Current.GetInstance<ILogManager>()?.Error("DMPAuthorizationViewModel - Conversion DMPStatusResultIC => DMPAuthorizationViewModel", ex);
                }
                catch
                {
                }

                return null;
            }
        }
        #endregion
    }
}
