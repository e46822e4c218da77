/*
 * Holds the state of one complementary act choice: the chosen act, either a direct decision or the
 * criteria that lead to one, and a check state with its validity flags. It also holds a list of
 * act parameter entries, a selected index into that list, the selected entry and an amount.
 * Validity moves one way through the setters: RaisonNonValidite sets ChoixValide, and ChoixValide
 * or IsChecked then recompute the two display flags from IsChecked, ChoixValide and EstActif.
 * Decision attempts are passed on to the parent given at construction. The commands set the check
 * state or send messenger notifications.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using AssistantBiblioCCAMLib.Extensions;
using AssistantBiblioCCAMLib.Models;
using AssistantContext;
using CalbeVo.Diagnostic;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;

namespace AssistantBiblioCCAMLib.ViewModel
{
    #region ChoixPratActeComplementaire

    public class ChoixPratActeComplementaire : ViewModelBase, IChoixPraticien
    {
        #region Properties
        private readonly ILogManager _logger;
        private readonly IContext _context;
        private readonly IChoixPraticien ParentVM;

        private ActeViewModel _ActeSelection;
        public ActeViewModel ActeSelection
        {
            get { return _ActeSelection; }
            set { Set(ref _ActeSelection, value); }
        }

        /// <summary>
        /// The setter calls CheckCriteresVisibilite only when the whole collection is replaced.
        /// Items added with Add, as the constructor does, do not go through it.
        /// </summary>
        public ObservableCollection<CritereViewModel> _CriteresActeSelection = new ObservableCollection<CritereViewModel>();
        public ObservableCollection<CritereViewModel> CriteresActeSelection
        {
            get { return this._CriteresActeSelection; }
            set
            {
                Set(ref this._CriteresActeSelection, value);
                this.CheckCriteresVisibilite();
            }
        }

        private DecisionViewModel _ActeDetermine = new DecisionViewModel();

        public DecisionViewModel ActeDetermine
        {
            get { return _ActeDetermine; }
            set
            {
                Set(ref _ActeDetermine, value);
                // DecisionPrise is derived from the code. For example, a fresh DecisionViewModel
                // has Code = string.Empty, so assigning it sets DecisionPrise to false.
                this.DecisionPrise = !string.IsNullOrEmpty(_ActeDetermine.Code);
            }
        }

        private bool _IsChecked;
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                Set(ref _IsChecked, value);
                // Only unchecking clears the criteria and the decision. Checking keeps them, and
                // the display flags are recomputed in both cases.
                if (!value)
                {
                    this.ResetActeComp();
                }

                CheckAffichageNonValidite();
            }
        }

        private bool _DecisionPrise;
        public bool DecisionPrise
        {
            get { return _DecisionPrise; }
            set { Set(ref _DecisionPrise, value); }
        }

        private bool _ChoixValide;
        public bool ChoixValide
        {
            get
            {
                return _ChoixValide;
            }
            set
            {
                Set(ref _ChoixValide, value);
                CheckAffichageNonValidite();
            }
        }

        private bool _AfficherNonValidite;
        public bool AfficherNonValidite
        {
            get { return _AfficherNonValidite; }
            set { this.Set(ref this._AfficherNonValidite, value); }
        }

        private bool _AfficherNonValiditeQuandInactif;
        public bool AfficherNonValiditeQuandInactif
        {
            get { return _AfficherNonValiditeQuandInactif; }
            set { this.Set(ref this._AfficherNonValiditeQuandInactif, value); }
        }
        private string _RaisonNonValidite = string.Empty;
        public string RaisonNonValidite
        {
            get { return _RaisonNonValidite; }
            set
            {
                Set(ref _RaisonNonValidite, value);
                // An empty or null reason means the choice is valid. Any text makes ChoixValide
                // false, and that setter then refreshes the display flags.
                ChoixValide = String.IsNullOrEmpty(value);
            }
        }

        private ObservableCollection<ActeParamViewModel> _ActesCyvelix = new ObservableCollection<ActeParamViewModel>();
        public ObservableCollection<ActeParamViewModel> ActesCyvelix
        {
            get { return _ActesCyvelix; }
            set
            {
                // Set returns false when the same instance is assigned again. The explicit
                // notification lets bindings re-read a collection that was changed in place.
                if (!Set(ref _ActesCyvelix, value))
                    RaisePropertyChanged(() => ActesCyvelix);
                // A non-empty list selects its first entry through the index setter. An empty list
                // leaves the previous index and selection untouched.
                if (_ActesCyvelix.Count > 0)
                    IndexActeCyvelixSelection = 0;
                RaisePropertyChanged(() => NbActesCyvelix);
            }
        }

        private int _IndexActeCyvelixSelection;
        public int IndexActeCyvelixSelection
        {
            get { return _IndexActeCyvelixSelection; }
            set
            {
                Set(ref _IndexActeCyvelixSelection, value);
                // A negative index, such as -1 for "nothing selected", clears the selection.
                // Callers must keep any other index below ActesCyvelix.Count, or the indexer
                // throws.
                ActeCyvelixSelection = _IndexActeCyvelixSelection >= 0 ? ActesCyvelix[_IndexActeCyvelixSelection] : null;
            }
        }

        private ActeParamViewModel _ActeCyvelixSelection;
        public ActeParamViewModel ActeCyvelixSelection
        {
            get { return _ActeCyvelixSelection; }
            set { Set(ref _ActeCyvelixSelection, value); }
        }

        /// <summary>
        /// This is a computed value with no backing field, so it is refreshed only where
        /// NbActesCyvelix is raised by hand. A null list counts as 0.
        /// </summary>
        public int NbActesCyvelix => ActesCyvelix?.Count() ?? 0;
        
        private decimal _MontantActeCyvelixSelection;
        public decimal MontantActeCyvelixSelection
        {
            get { return _MontantActeCyvelixSelection; }
            set {
                // This setter forces a notification even when the amount is unchanged.
                if (!Set(ref _MontantActeCyvelixSelection, value))
                    RaisePropertyChanged("MontantActeCyvelixSelection");
            }
        }

        private bool _EstActif;
        public bool EstActif
        {
            get { return _EstActif; }
            set { Set(ref _EstActif, value); }
        }
        #endregion

        #region Constructeurs et méthodes
        public ChoixPratActeComplementaire(IChoixPraticien Parent, ILogManager logger, IContext context)
        {
            _logger = logger;
            _context = context;
            ParentVM = Parent;
        }
        /// <summary>
        /// When the act carries a direct decision with a code, the explicit cast copies that
        /// decision and no criteria are built. Otherwise an empty decision is set and each
        /// criterion is wrapped with this instance as its owner.
        /// </summary>
        public ChoixPratActeComplementaire(Acte acteCCAM, IChoixPraticien Parent, ILogManager logger, IContext context) : this(Parent, logger, context)
        {
            ActeSelection = new ActeViewModel(acteCCAM);
            if (!string.IsNullOrEmpty(acteCCAM.ActeDirect?.Code))
            {
                this.ActeDetermine = (DecisionViewModel)acteCCAM.ActeDirect;
            }
            else
            {
                ActeDetermine = new DecisionViewModel();
                this.CriteresActeSelection = new ObservableCollection<CritereViewModel>();
                foreach (CritereDecisionnel c in acteCCAM.Criteres)
                {
                    CriteresActeSelection.Add(new CritereViewModel(this, c, _logger, _context));
                }
            }
        }

        public async Task TryMakeDecisionAsync(bool critActivation, bool ActeCompOnly)
        {
            // The call goes to the parent and always passes true as the second argument, whatever
            // ActeCompOnly holds.
            await ParentVM.TryMakeDecisionAsync(critActivation, true);
        }

        private void ResetActeComp()
        {
            // Nothing is reset when there are no criteria. This is the case for an act built from
            // a direct decision, so that decision survives unchecking.
            if (CriteresActeSelection.Count>0)
            {
                foreach (CritereViewModel c in this.CriteresActeSelection)
                {
                    c.Reset();
                }
                ActeDetermine=new DecisionViewModel();
            }
            
        }

        public void CheckAffichageNonValidite()
        {
            // For example, IsChecked true, ChoixValide false and EstActif false makes both flags
            // true. With EstActif true, only AfficherNonValidite is true. The EstActif setter does
            // not call this method.
            AfficherNonValidite = IsChecked & !ChoixValide;
            AfficherNonValiditeQuandInactif = AfficherNonValidite & !EstActif;
        }

        public void RaisePropertyChangedActesCyvelix()
        {
            // The notifications run on the UI thread: at once if the caller is already on it,
            // otherwise they are queued. This lets background code signal changes to the list.
            DispatcherHelper.CheckBeginInvokeOnUI(
                   () =>
                   {
                       RaisePropertyChanged(() => ActesCyvelix);
                       RaisePropertyChanged(() => NbActesCyvelix);
                   });
        }

        #endregion

        #region Commandes
        private RelayCommand _autoCheckCommand;
        public RelayCommand AutoCheckCommand
        {
            get
            {
                // The command is created on first access and reused afterwards.
                return _autoCheckCommand ?? (_autoCheckCommand = new RelayCommand(() => IsChecked = true));
            }
        }

        private RelayCommand _sendAssistantMinimizeCommand;
        public RelayCommand SendAssistantMinimizeCommand
        {
            get
            {
                // The message is sent without a token, so every recipient registered for
                // NotificationMessage receives it.
                return _sendAssistantMinimizeCommand ?? (_sendAssistantMinimizeCommand = new RelayCommand(()=>MessengerInstance.Send(new NotificationMessage(MvvmMessengerHelper.PSEUDOMINIMIZE))));
            }
        }

        private RelayCommand _sendCheckValidationCommand;
        public RelayCommand SendCheckValidationCommand
        {
            get
            {
                // Sending with the context name as the token reaches only recipients that
                // registered with that same token.
                return _sendCheckValidationCommand ?? (_sendCheckValidationCommand = new RelayCommand(() =>MessengerInstance.Send(new NotificationMessage(MvvmMessengerHelper.CONTROLVALIDATION),_context.ContextName)));
            }
        }
        #endregion
    }

    #endregion
}
