/*
 * Drives the DMP panel for one patient. An explicit conversion from DataComparerViewModel merges
 * card data according to the user's choices and builds the creation and credential-reset
 * sub-view-models. RefreshDMP queries the DMP status, broadcasts status changes through the
 * messenger, and rebuilds the Source list of panel items from the status and authorization, then
 * selects the first enabled one. The constructor subscribes to RefreshStatus messages and Dispose
 * unsubscribes. RefreshDMP reads MergeCarte, CreateDMPVM and DMPCreditential, all of which the
 * conversion sets.
 */
using CommonServiceLocator;
using System.IO;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using Cyvelix.Presentation.Managers;
using Cyvelix.WebApi.Client.Services.DMP;
using System;
using System.Collections.Generic;
using System.Linq;
using LordaLin.Extension;
using Cyvelix.WebApi.Client.Services;
using System.Timers;
using LordaLin.UserControls;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using PeltaTro.DMP;
using Cyvelix.WebApi.Client;
using System.Threading;
using System.Threading.Tasks;
using Cyvelix.Presentation.Controls;
using Cyvelix.Presentation.Helpers;
using LordaLin.Services;

namespace LordaLin.ViewModel.DMP
{
    public class DMPViewModel : ViewModelBase, IDisposable
    {
        #region Constructor

        public DMPViewModel()
        {
            _dmpServ = ServiceLocator.Current.GetInstance<IDMPSessionService>();
            _logger = ServiceLocator.Current.GetInstance<ILogManager>();
            _dmpNotification = ServiceLocator.Current.GetInstance<IDMPNotifyService>();

            // In the designer a placeholder status of NotExisting is shown instead of querying the
            // service.
            if (IsInDesignMode)
            {
                this.DMPStateAndAuth = new DMPAuthorizationViewModel { DMPStatus = DMPState.NotExisting };
            }

            // A message with a null INSC refreshes every live instance; otherwise only the
            // instance whose merged card has that ISNC refreshes. Each refresh gets a new token
            // source that nothing here cancels.
            MessengerInstance.Register<RefreshStatus>(this, async x =>
           {
               if (x.INSC == null || x.INSC == MergeCarte?.ISNC)
               {
                   await RefreshDMP(new CancellationTokenSource());
               }
           });
        }

        #endregion Constructor

        #region private members

        private readonly ILogManager _logger;
        private readonly IDMPSessionService _dmpServ;
        private readonly IDMPNotifyService _dmpNotification;

        private DMPCreateViewModel _dmpC;
        private DMPResetPatientCreditentialViewModel _dmpR;
        /// <summary>
        /// Assigns a DMPState to a DMPAuthorizationViewModel field, relying on a conversion between
        /// the two types. RefreshDMP uses the same conversion on its error paths.
        /// </summary>
        private DMPAuthorizationViewModel _status = DMPState.NotDefined;
        private string _friendlyName;
        /// <summary>
        /// Panel entries; RefreshDMP adds and removes the creation, authorizations and
        /// patient-access items.
        /// </summary>
        private ThreadSafeObservableCollection<DMPItemViewModel> _source = new ThreadSafeObservableCollection<DMPItemViewModel>();
        private DMPItemViewModel _selectedItemSource;

        #endregion private members

        #region Properties

        /// <summary>
        /// The setter is private, so only RefreshDMP and the constructor replace the status object.
        /// </summary>
        public DMPAuthorizationViewModel DMPStateAndAuth
        {
            get { return _status; }
            private set { this.Set(ref _status, value); }
        }

        public DMPCreateViewModel CreateDMPVM
        {
            get { return _dmpC; }
            set { this.Set(ref _dmpC, value); }
        }

        public DMPResetPatientCreditentialViewModel DMPCreditential
        {
            get { return _dmpR; }
            set { this.Set(ref _dmpR, value); }
        }

        public string FriendlyName
        {
            get { return _friendlyName; }
            set { this.Set(ref _friendlyName, value); }
        }

        public ThreadSafeObservableCollection<DMPItemViewModel> Source
        {
            get { return _source; }
            set { this.Set(ref _source, value); }
        }

        public DMPItemViewModel SelectedDMPItem
        {
            get { return _selectedItemSource; }
            set { this.Set(ref _selectedItemSource, value); }
        }

        #endregion Properties

        #region implementations méthodes

        /// <summary>
        /// Starts from a deep copy of the carte vitale data. With no patient file, the card data is
        /// used unchanged. With a patient file but no new data selected, address, contact and id
        /// all come from the file. Otherwise the address comes from ADRi or the file per
        /// ChoixCoordonnees, and contact plus id come per ChoixIdentite. Selection values not
        /// listed in a switch leave that part as read from the card.
        /// </summary>
        public static explicit operator DMPViewModel(DataComparerViewModel vmComparer)
        {
            ClientCarteAdri mereged = vmComparer.CarteVitale.BaseCarte.DeepCopy();
            if (vmComparer.DossierPatient != null)
            {
                if (vmComparer.SomeNewDataSelected)
                {
                    switch (vmComparer.ChoixCoordonnees)
                    {
                        case DataSelectionSource.ADRi:
                            mereged.FillWith(vmComparer.DonneesADRi.BaseCarte, ClientCarteAdriExtension.Part.Adress);
                            break;

                        case DataSelectionSource.BasePatient:
                        case DataSelectionSource.Aucune:
                            mereged.FillWith(vmComparer.DossierPatient.BaseCarte, ClientCarteAdriExtension.Part.Adress);
                            break;
                    }

                    switch (vmComparer.ChoixIdentite)
                    {
                        case DataSelectionSource.ADRi:
                            mereged.FillWith(vmComparer.DonneesADRi.BaseCarte, ClientCarteAdriExtension.Part.Contact | ClientCarteAdriExtension.Part.Id);
                            break;

                        case DataSelectionSource.BasePatient:
                        case DataSelectionSource.Aucune:
                            mereged.FillWith(vmComparer.DossierPatient.BaseCarte, ClientCarteAdriExtension.Part.Contact | ClientCarteAdriExtension.Part.Id);
                            break;
                    }
                }
                else
                {
                    mereged.FillWith(vmComparer.DossierPatient.BaseCarte, ClientCarteAdriExtension.Part.Adress | ClientCarteAdriExtension.Part.Contact | ClientCarteAdriExtension.Part.Id);
                }
            }

            // The creation view model receives the merged card plus a separate, unmerged copy of
            // the original card.
            var dmpC = DMPCreateViewModel.Create(mereged, vmComparer.CarteVitale.BaseCarte.DeepCopy());

            // The credential view model is prefilled from the creation view model's contact data.
            // Setting Email and Mobilephone here already runs their validation.
            return new DMPViewModel
            {
                MergeCarte = mereged,
                CreateDMPVM = dmpC,
                DMPCreditential = new DMPResetPatientCreditentialViewModel { Email = dmpC.Email, Mobilephone = dmpC.Mobilephone, INSC = mereged.ISNC }
            };
        }

        public ClientCarteAdri MergeCarte { get; set; }

        public async Task RefreshDMP(CancellationTokenSource cancelToken)
        {
            try
            {
                // WaitingForResult is broadcast before the service call so listeners can show the
                // pending state.
                MessengerInstance.Send(new DMPStatusChangeMessage(MergeCarte.ISNC, DMPState.WaitingForResult));

                var status = await _dmpServ.GetDMPStatus(MergeCarte.ISNC).WithCancellation(cancelToken.Token);
                // Only a response with a value whose Status is OK is applied; any other response
                // sets the status to Error.
                if (status.Value != null && status.Value.Status == Status.OK)
                {
                    this.DMPStateAndAuth = status.Value;
                    MessengerInstance.Send(new DMPStatusChangeMessage(MergeCarte.ISNC, this.DMPStateAndAuth.DMPStatus));
                    // Error, NotDefined and WaitingForResult count as not working. In that case
                    // the panel is closed and all three item kinds are removed, leaving no
                    // selection if the list ends up empty.
                    var notWorking = this.DMPStateAndAuth.DMPStatus == DMPState.Error || this.DMPStateAndAuth.DMPStatus == DMPState.NotDefined || this.DMPStateAndAuth.DMPStatus == DMPState.WaitingForResult;

                    // Display name is birth name, a space, then first name, for example "DUPONT
                    // Jean".
                    this.FriendlyName = this.CreateDMPVM.BirthName + " " + this.CreateDMPVM.FirstName;
                    // Selection is cleared before the list is edited and is set again at the end.
                    this.SelectedDMPItem = null;
                    if (notWorking)
                    {
                        this.CloseDMPCommand.Execute(this);
                    }

                    // Each refresh copies the creation view model's contact data into the
                    // credential form, which re-runs its validation.
                    this.DMPCreditential.Email = this.CreateDMPVM.Email;
                    this.DMPCreditential.Mobilephone = this.CreateDMPVM.Mobilephone;

                    // Items are found by the exact runtime type of their Context, and only the
                    // first match of each kind is handled.
                    DMPItemViewModel dmpcreatedmp = Source.Where(x => x.Context.GetType() == typeof(DMPCreateViewModel)).FirstOrDefault();

                    // The creation item is added once while the DMP does not exist yet and removed
                    // in every other state. Its IsEnabled repeats the guard, so it is true when
                    // added.
                    if (!notWorking && this.DMPStateAndAuth.DMPStatus == DMPState.NotExisting)
                    {
                        if (dmpcreatedmp == null)
                        {
                            Source.Add(new DMPItemViewModel()
                            {
                                Label = "Création",
                                Context = this.CreateDMPVM,
                                IsEnabled = !notWorking && this.DMPStateAndAuth.DMPStatus == DMPState.NotExisting,
                                Abstract = this.FriendlyName
                            });
                        }
                    }
                    else if (dmpcreatedmp != null)
                    {
                        Source.Remove(dmpcreatedmp);
                    }

                    DMPItemViewModel dmpautorisation = Source.Where(x => x.Context.GetType() == typeof(DMPAuthorizationViewModel)).FirstOrDefault();
                    // Once a DMP exists the authorizations item is kept. Its Context is replaced
                    // on each refresh because the service returns a new status object.
                    if (!notWorking && this.DMPStateAndAuth.DMPStatus != DMPState.NotExisting)
                    {
                        if (dmpautorisation == null)
                        {
                            Source.Add(new DMPItemViewModel
                            {
                                Label = "Autorisations",
                                Context = this.DMPStateAndAuth,
                                IsEnabled = !notWorking && this.DMPStateAndAuth.DMPStatus != DMPState.NotExisting,
                                Abstract = this.FriendlyName
                            });
                        }
                        else
                        {
                            dmpautorisation.Context = this.DMPStateAndAuth;
                        }
                    }
                    else
                    {
                        if (dmpautorisation != null)
                        {
                            Source.Remove(dmpautorisation);
                        }
                    }

                    DMPItemViewModel dmpcreditential = Source.Where(x => x.Context.GetType() == typeof(DMPResetPatientCreditentialViewModel)).FirstOrDefault();
                    // Patient access also requires the DMP to be authorized for the current user;
                    // otherwise the item is removed.
                    if (!notWorking && this.DMPStateAndAuth.DMPStatus != DMPState.NotExisting && this.DMPStateAndAuth.IsDMPAuthorizedForMe)
                    {
                        if (dmpcreditential == null)
                        {
                            Source.Add(new DMPItemViewModel
                            {
                                Context = this.DMPCreditential,
                                Label = "Accès patient",
                                IsEnabled = !notWorking && this.DMPStateAndAuth.DMPStatus != DMPState.NotExisting && this.DMPStateAndAuth.IsDMPAuthorizedForMe,
                                Abstract = this.FriendlyName
                            });
                        }
                    }
                    else
                    {
                        if (dmpcreditential != null)
                        {
                            Source.Remove(dmpcreditential);
                        }
                    }

                    // Selects the first enabled item in list order, or null when none is enabled.
                    DMPItemViewModel firstEnabled = Source.Where(m => m.IsEnabled).FirstOrDefault();
                    this.SelectedDMPItem = firstEnabled;
                }
                else
                {
                    this.DMPStateAndAuth = DMPState.Error;
                    MessengerInstance.Send(new DMPStatusChangeMessage(MergeCarte.ISNC, this.DMPStateAndAuth.DMPStatus));
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the service wait, sets the status to Error,
                // broadcasts it, and logs it.
                this.DMPStateAndAuth = DMPState.Error;
                MessengerInstance.Send(new DMPStatusChangeMessage(MergeCarte.ISNC, this.DMPStateAndAuth.DMPStatus));

                _logger.Error($"**** DMPViewModel.RefreshDMP - Recupération du statut DMP pour {MergeCarte?.ISNC} unexpected exception.", ex);
            }
        }

        RelayCommand _dmpCloseCommand;

        /// <summary>
        /// Cached command that broadcasts a NotificationMessage carrying MSG_NONE; it changes no
        /// state of this view model.
        /// </summary>
        public RelayCommand CloseDMPCommand => _dmpCloseCommand ?? (_dmpCloseCommand = new RelayCommand(() =>
                            MessengerInstance.Send(new NotificationMessage(MvvmMessengerHelper.MSG_NONE))));

        #endregion implementations méthodes

        #region IDisposable Support

        /// <summary>
        /// Unregisters the RefreshStatus handler so the messenger stops calling into this instance;
        /// this is its only teardown.
        /// </summary>
        public void Dispose()
        {
            MessengerInstance.Unregister<RefreshStatus>(this);
        }

        #endregion IDisposable Support
    }
}
