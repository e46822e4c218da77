/*
 * Lets the user choose the paying client among several client records. The constructor subscribes
 * to messenger requests tagged MSG_CHOOSE_PAYEUR, copies their Data2 list into DossierPayeurs and
 * keeps the request for the reply. It also empties the list when CARTEVITALEWINDOW_CLOSING is
 * broadcast. SelectedPayIndex drives SelectedPay, which enables SelectionCommand and becomes the
 * Data of the reply that SendResult builds.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Messaging;

namespace LordaLin.ViewModel
{
    public class PayeurSelectionViewModel : ViewModelBase
    {
        public PayeurSelectionViewModel()
        {
            // These samples exist only at design time; at run time the list starts empty.
            if (IsInDesignMode)
            {
                DossierPayeurs = new ObservableCollection<DataClientViewModel>(new DataClientViewModel[] {
                    new DataClientViewModel() { Nom="Nom2", Prenom="Prenom2", DateNaissance=new System.DateTime(1987,10,15), NumeroSS="122334455588844", EstAssure=true, IDDossier=1234 },
                    new DataClientViewModel() { Nom="Nom3", Prenom="Prenom3", DateNaissance=new System.DateTime(1988,5,3), NumeroSS="222334455555544" , IDDossier=1235},
                    new DataClientViewModel() { Nom="Nom4", Prenom="Prenom4", DateNaissance=new System.DateTime(1989,12,14), NumeroSS="122334455577744" , IDDossier=1236}
                });
            }

            MessengerInstance.Register<CarteVitaleMessageWindowAction<CarteVitaleMessageWindowDataResult>>(this, 
            x =>
            {
                // Unlike the homonym dialog, this handler reads no identity text and does not
                // preselect a single candidate.
                if(x.Notification == MvvmMessengerHelper.MSG_CHOOSE_PAYEUR)
                {
                    List<DataClientViewModel> PotentialPayeurs = x.Data2 as List<DataClientViewModel>;
                    // A Data2 that is not a List of DataClientViewModel leaves both the list and
                    // the stored request unchanged.
                    if(PotentialPayeurs != null)
                    {
                        DossierPayeurs = new ObservableCollection<DataClientViewModel>(PotentialPayeurs);                       
                        CallBackAction = x;
                    }
                }
            });

            MessengerInstance.Register<NotificationMessage>(this,
            x =>
            {
                if (x.Notification == MvvmMessengerHelper.CARTEVITALEWINDOW_CLOSING)
                {
                    // Clears only the copy held here, not the sender's list; CallBackAction and
                    // SelectedPayIndex keep their values.
                    DossierPayeurs.Clear();
                }
            });
        }
        

        private CarteVitaleMessageWindowAction<CarteVitaleMessageWindowDataResult> CallBackAction { get; set; }


        private ObservableCollection<DataClientViewModel> _DossierPayeurs = new ObservableCollection<DataClientViewModel>();



        public ObservableCollection<DataClientViewModel> DossierPayeurs {
            get { return _DossierPayeurs; }
            set { Set(ref _DossierPayeurs, value); }
        }





        /// <summary>
        /// A value of -1 means nothing is selected, so SelectedPay returns null.
        /// </summary>
        private int _SelectedPayIndex = -1;

        public int SelectedPayIndex
        {
            get { return _SelectedPayIndex; }
            set
            {
                Set(ref _SelectedPayIndex, value);
                // Tells the UI to re-query SelectionCommand, whose CanExecute depends on
                // SelectedPay.
                SelectionCommand.RaiseCanExecuteChanged();
            }
        }


        public DataClientViewModel SelectedPay
        {
            get
            {
                if (SelectedPayIndex < 0)
                {
                    return null;
                }
                return DossierPayeurs[SelectedPayIndex];
            }
        }



        /// <summary>
        /// Within this class it is only called with SELECTION. With nothing chosen it returns
        /// before calling back or broadcasting. Otherwise any stored requester receives the chosen
        /// client, and MSG_NONE is sent afterwards.
        /// </summary>
        private void SendResult(CarteVitaleMessageWindowResult res)
        {
            if (CallBackAction != null)
            {
                CarteVitaleMessageWindowDataResult msg = new CarteVitaleMessageWindowDataResult();
                msg.result = res;
                if (res == CarteVitaleMessageWindowResult.SELECTION)
                {
                    if (SelectedPay != null)
                        msg.Data = SelectedPay;
                    else
                        return;
                }
                CallBackAction.Execute(msg);
            }
            this.MessengerInstance.Send(new NotificationMessage(MvvmMessengerHelper.MSG_NONE));
        }


        private RelayCommand _SelectionCommand;
        public RelayCommand SelectionCommand { get
            {
                return _SelectionCommand ?? (_SelectionCommand = new RelayCommand(() =>
                {
                    SendResult(CarteVitaleMessageWindowResult.SELECTION);
                }
                , () => SelectedPay != null)
                );
            }
        }

        

    }
}
