/*
 * Gathers errors raised by the DMP notify service into an observable list and controls whether the
 * errors panel is shown. The constructor subscribes to ErrorRaised and Dispose removes that
 * handler, so the notify service keeps this instance reachable until Dispose is called. Each
 * incoming error appends an entry and sets Displayed. CloseErrorsCmd hides the panel and empties
 * the list, while ShowErrorsCmd reopens it only when entries remain. DMPErrorViewModel is the
 * description and details pair each entry holds.
 */
using Cyvelix.Presentation.Helpers;
using System;
using GalaSoft.MvvmLight;
using LordaLin.Services;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace LordaLin.ViewModel.DMP
{
    public class DMPErrorsViewModel : ViewModelBase, IDisposable
    {
        #region Members

        private readonly IDMPNotifyService _dmpNotification;
        private bool _bDisplay = false;
        private ThreadSafeObservableCollection<DMPErrorViewModel> _errors = new ThreadSafeObservableCollection<DMPErrorViewModel>();
        private RelayCommand _closeErrorsCmd;
        private RelayCommand _showErrorsCmd;

        #endregion

        public DMPErrorsViewModel(IDMPNotifyService dmpNotify)
        {
            _dmpNotification = dmpNotify;
            // A null dmpNotify throws here, and this subscription stays in place until Dispose
            // detaches it.
            _dmpNotification.ErrorRaised += _dmpNotification_ErrorRaised; ;
        }

        #region Handler

        private void _dmpNotification_ErrorRaised(object sender, ErrorArgs e)
        {
            Errors.Add(new DMPErrorViewModel { Description = e.Description, Details = e.Details });
            // Set on every error, so the panel reopens even after the user closed it.
            Displayed = true;
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            _dmpNotification.ErrorRaised -= _dmpNotification_ErrorRaised;
        }
        #endregion


        #region Properties

        public bool Displayed
        {
            get => _bDisplay;
            set => Set(() => this.Displayed, ref _bDisplay, value);
        }

        public ThreadSafeObservableCollection<DMPErrorViewModel> Errors
        {
            get => _errors;
            set => Set(() => this.Errors, ref _errors, value);
        }

        #endregion


        #region Commands

        public RelayCommand CloseErrorsCmd
        {
            get
            {
                return _closeErrorsCmd ?? (_closeErrorsCmd = new RelayCommand(() =>
                {
                    // Hiding and clearing together mean ShowErrorsCmd won't reopen the panel until
                    // a new error arrives.
                    Displayed = false;
                    Errors.Clear();
                }));
            }
        }

        public RelayCommand ShowErrorsCmd
        {
            get
            {
                return _showErrorsCmd ?? (_showErrorsCmd = new RelayCommand(() =>
                {
                    // For example, right after CloseErrorsCmd the list is empty, so Displayed
                    // stays false.
                    Displayed = Errors.Count > 0;
                }));
            }
        }

        #endregion
    }

    public class DMPErrorViewModel : ViewModelBase
    {
        private string _desciption;
        private string _details;

        public string Description
        {
            get => _desciption;
            set => Set(() => this.Description, ref _desciption, value);
        }

        public string Details
        {
            get => _details;
            set => Set(() => this.Details, ref _details, value); 
        }
    }
}
