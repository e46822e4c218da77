using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Cyvelix.WebApi.Client.Resources;
using Cyvelix.WebApi.Client.Services;
using ShortNoticeList.Model;
using ShortNoticeList.Presentation.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ShortNoticeList.ViewModel
{
    public class OblaDorViewModel : ViewModelBase
    {
        #region Mémoire des services
        private readonly ICyvelixEntitiesService _cyvelixService;

        private readonly ISCLogManager _logger;
        /// <summary>
        /// Gestion des erreurs passées à la console
        /// </summary>
        private ISCLogManager Logger => _logger;
        #endregion

        /// <summary>
        /// Constructeur intégrant les paramètres injectés par la méthode GetInstance du Service Locator
        /// </summary>
        public OblaDorViewModel(ICyvelixEntitiesService cyvelixService, ISCLogManager logger)
        {
            _cyvelixService = cyvelixService;
            _logger = logger;

            // Liste des praticiens
            ReadCyvelixPractitioners();
        }

        /// <summary>
        /// Sélection du praticien à la position donnée parmi les praticiens connus
        /// </summary>
        public bool SetPractitionerPosition(int position)
        {
            // Si pas de references (absence dans la configuration) alors gestion erreur permanente
            ConnectionError = (KnownPractitioners == null);

            // Vérif si la liste connaît bien un praticien en position
            if (KnownPractitioners==null ||  position <= 0 || position > KnownPractitioners.Count)
                return false;

            // Sélection du praticien dans la liste et affectation de la position aux ViewModels
            CurrentPractitioner = KnownPractitioners.FirstOrDefault(x => x.PractitionerId == position);
            if (CurrentPractitioner != null)
                PractitionerId = CurrentPractitioner.PractitionerId;

            // This returns true even when no practitioner has a matching id.
            return true;
        }

        /// <summary>
        /// Lecture de la liste des praticiens accessibles (en régle générale, utile pour les tests !)
        /// </summary>
        private void ReadCyvelixPractitioners()
        {
            KnownPractitioners = _cyvelixService.GetPractitioners();
        }

        /// <summary>
        /// Indique une erreur de connexion lors de l'exécution d'une commande
        /// Les erreurs de connexion sont transmises à la liste d'attente
        /// </summary>
        private bool _connectionError;
        public bool ConnectionError
        {
            get { return _connectionError; }
            set
            {
                Set<bool>("ConnectionError", ref _connectionError, value);
                // When ConnectionError is set through ReportConnectionError, the _suppressErrorReport
                // lock stops the value from spreading to the other ViewModels. This avoids
                // ping-ponging between shared instances that report back.
                if (!_suppressErrorReport)
                {
                    // When lock is down then report error code to all VM
                    ShortNoticeListViewModel slvm = CommonServiceLocator.ServiceLocator.Current.GetInstance<ShortNoticeListViewModel>();
                    if (slvm != null)
                        slvm.ConnectionError = value;

                    ProcessHistoryViewModel phvm = CommonServiceLocator.ServiceLocator.Current.GetInstance<ProcessHistoryViewModel>();
                    if (phvm != null)
                        phvm.ConnectionError = value;

                    CallBackPatientsViewModel cvm = CommonServiceLocator.ServiceLocator.Current.GetInstance<CallBackPatientsViewModel>();
                    if (cvm != null)
                        cvm.ConnectionError = value;
                }
            }
        }

        /// <summary>
        /// Lock to avoid ConnectionError report to the relative VM
        /// </summary>
        private bool _suppressErrorReport;

        /// <summary>
        /// Report command error
        /// </summary>
        private bool _reportConnectionError;
        public bool ReportConnectionError
        {
            get { return _reportConnectionError; }
            set
            {             
                // Set error without reporting it back to the relative VM
                _suppressErrorReport = true;
                ConnectionError = value;
                _suppressErrorReport = false;
            }
        }

        /// <summary>
        /// LE Service Locator fournit une instance partagée du ViewModel associé à la ListeViewform
        /// La définition est gérée par le OblaDorViewModel qui de fait, change le practitionId
        /// avant d'afficher le contenu de la ListView
        /// </summary>
        private int PractitionerId
        {
            // The value is pushed to the shared singleton ViewModels. Each of them starts its own
            // reload when the index is assigned.
            set
            {
                ShortNoticeListViewModel slvm = CommonServiceLocator.ServiceLocator.Current.GetInstance<ShortNoticeListViewModel>();
                if (slvm != null)
                    slvm.PractitionnerIndex = value;

                ProcessHistoryViewModel phvm = CommonServiceLocator.ServiceLocator.Current.GetInstance<ProcessHistoryViewModel>();
                if (phvm != null)
                    phvm.PractitionnerIndex = value;

                CallBackPatientsViewModel cvm = CommonServiceLocator.ServiceLocator.Current.GetInstance<CallBackPatientsViewModel>();
                if (cvm != null)
                        cvm.PractitionnerIndex = value;
            }
        }

        private List<PractitionerResource> _knownPractitioners;
        public List<PractitionerResource> KnownPractitioners
        {
            get
            {
                return _knownPractitioners;
            }
            set { Set<List<PractitionerResource>>("KnownPractitioners", ref _knownPractitioners, value); }
        }

        private PractitionerResource _currentPractitioner;
        public PractitionerResource CurrentPractitioner
        {
            get { return _currentPractitioner; }
            set
            {
                // Each selection clears the error first, and clearing it also clears the flag in
                // the dependent ViewModels.
                ConnectionError = false;
                Set<PractitionerResource>("CurrentPractitioner", ref _currentPractitioner, value);
                if (_currentPractitioner != null)
                    PractitionerId = _currentPractitioner.PractitionerId;
            }
        }

        private bool _selectionMode;
        public bool SelectionMode
        {
            get { return _selectionMode; }
            set { Set<bool>("SelectionMode", ref _selectionMode, value); }
        }


        private RelayCommand _closeCmd;
        public RelayCommand CloseCommand
        {
            get
            {
                return _closeCmd ?? (_closeCmd = new RelayCommand(() =>
                {
                    _closeAction?.Invoke();
                }));
            }
        }

        private Action _closeAction;
        public Action CloseAction
        {
            get { return _closeAction; }
            set { Set<Action>("CloseAction", ref _closeAction, value); }
        }

        private RelayCommand _reloadCmd;

        /// <summary>
        /// Commande demandant le rafraichissement des informations (liste d'attente)
        /// </summary>
        public RelayCommand ReloadCommand
        {
            get
            {
                return _reloadCmd ?? (_reloadCmd = new RelayCommand(() =>
                {
                    // Assigning the same value on purpose goes through the setter again, which
                    // resets the error and reloads every dependent ViewModel.
                    CurrentPractitioner = CurrentPractitioner;
                }));
            }
        }
    }

}
