/*
 * Shows one acte result of a special action as bindable properties, and edits its tariff. The only
 * filled-in case is a bridge acte: the second constructor copies an ActeBridgeVM into the
 * properties and keeps it as the result object. Tariff changes from the view go through
 * UpdateTarifCommand into that bridge object, and a messenger notification follows.
 * IsWarningMontant checks Tarif against the ceiling and the reimbursement base, and sets the
 * WarningMontant text as it does so. The double-click command then snaps Tarif to whichever limit
 * caused the warning.
 */
using AssistantBiblioCCAMLib.Models;
using AssistantContext;
using BridgeToolLib.ViewModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using CalbeVo.Diagnostic;
using System;

namespace AssistantBiblioCCAMLib.ViewModel
{
    public class SpecialActionActeResultVisualizationViewModel : ViewModelBase
    {
        #region "variables privées"
        private readonly ILogManager _logger;
        private readonly IContext _context;
        private double _Tarif;
        private double _Remboursement;
        private object _ResultBase;
        private string _RefActe = string.Empty;
        private string _RefActeLibelle = string.Empty;
        private string _ActeParamColor = "#FFFFFF";
        private string _Dents = string.Empty;
        private PanierDeSoin _Panier = PanierDeSoin.Aucun;
        private string _Infos = string.Empty;
        private decimal _MontantPlafond;
        private string _WarningMontant;
        private FlagIndicateur _Indicateur;
        /// <summary>
        /// A plain public field, so changing it raises no notification. UpdateTarifCommand switches
        /// on it and acts only for ConfigurerBridge, so with Undefined a tariff edit does nothing.
        /// </summary>
        public SpecialActionType ActionType = SpecialActionType.Undefined;

        private RelayCommand<object> _UpdateTarifCommand;
        private RelayCommand _WarningMontantDoubleClickCommand;
        #endregion

        #region "Constructeur"
        public SpecialActionActeResultVisualizationViewModel(IContext context, ILogManager logger)
        {
            _context = context;
            _logger = logger;
        }


        /// <summary>
        /// Chains to the first constructor, so the context and logger are set before any property
        /// is assigned.
        /// </summary>
        public SpecialActionActeResultVisualizationViewModel(ActeBridgeVM actebridge, IContext context, ILogManager logger) : this(context, logger)
        {
            this.ActionType = SpecialActionType.ConfigurerBridge;
            this._ResultBase = actebridge;
            this.RefActe = actebridge.RefActe;
            this.RefActeLibelle = actebridge.Libelle;
            // Semicolon-separated teeth become space-separated for display, for example "11;12;13"
            // becomes "11 12 13".
            this.Dents = actebridge.NumerosDents.Replace(';', ' ');
            this.Tarif = actebridge.Tarif;
            this.Remboursement = actebridge.Remboursement;
            // The double cast maps the bridge panier to PanierDeSoin by its numeric value, not by
            // its name.
            this.PanierCourant = (PanierDeSoin)(int)actebridge.Panier;
            this.Infos = "Code CCAM : " + actebridge.CodeCCAM;
        }
        #endregion

        #region "Propriétés Publiques"
        public string RefActe
        {
            get { return _RefActe; }
            set { Set(() => RefActe, ref _RefActe, value); }
        }

        public string RefActeLibelle
        {
            get { return _RefActeLibelle; }
            set { Set(() => RefActeLibelle, ref _RefActeLibelle, value); }
        }

        public string ActeParamColor
        {
            get { return _ActeParamColor; }
            set { Set(() => ActeParamColor, ref _ActeParamColor, value); }
        }

        public string Dents
        {
            get { return _Dents; }
            set { Set(() => Dents, ref _Dents, value); }
        }

        public double Tarif
        {
            get { return _Tarif; }
            set
            {
                // Set returns true only when the value actually changed, so IsWarningMontant is
                // re-notified only on a real tariff change.
                if (Set(() => Tarif, ref _Tarif, value))
                {
                    RaisePropertyChanged(() => IsWarningMontant);
                }
            }
        }

        public double Remboursement
        {
            get { return _Remboursement; }
            set { Set(() => Remboursement, ref _Remboursement, value); }
        }


        public PanierDeSoin PanierCourant
        {
            get { return _Panier; }
            set { Set(() => PanierCourant, ref _Panier, value); }
        }


        public string Infos
        {
            get { return _Infos; }
            set { Set(() => Infos, ref _Infos, value); }
        }

        public bool IsDesactivePlafond
        {
            // Read straight from the shared context on every access, with no change notification
            // of its own.
            get { return this._context.IsDesactivePlafond; }
        }

        public decimal MontantPlafond
        {
            get { return _MontantPlafond; }
            set { Set(() => MontantPlafond, ref _MontantPlafond, value); }
        }

        public bool ActePlafonne
        {
            // Any ceiling of zero or less means the acte has no ceiling, the same rule
            // IsWarningMontant uses.
            get { return _MontantPlafond > 0; }
        }

        /// <summary>
        /// Gets or sets the warning montant.
        /// </summary>
        /// <value>The warning montant.</value>
        public string WarningMontant
        {
            get { return _WarningMontant; }
            set { Set(() => WarningMontant, ref _WarningMontant, value); }
        }

        /// <summary>
        /// The getter has a side effect: when it returns true it also writes WarningMontant,
        /// formatted as currency with the current culture. When it returns false, the earlier
        /// WarningMontant text is kept.
        /// </summary>
        public bool IsWarningMontant
        {
            get
            {
                if (!_context.IsDesactivePlafond)
                {
                    if (Indicateur != FlagIndicateur.NonRemboursable)
                    {
                        // The ceiling is tested before the reimbursement base. For example, with
                        // tarif 120 and plafond 100 the ceiling message wins. With no ceiling,
                        // base 80 and tarif 50, the base message is chosen instead.
                        if (_MontantPlafond > 0 && (decimal)_Tarif > _MontantPlafond)
                        {
                            WarningMontant = "Dépassement du plafond : " + _MontantPlafond.ToString("C");
                            return true;
                        }
                        else if (Remboursement > 0 && _Tarif < Remboursement)
                        {
                            WarningMontant = "Inférieur à la base sécu : " + Remboursement.ToString("C");
                            return true;
                        }
                    }
                }

                return false;
            }
        }


        public FlagIndicateur Indicateur
        {
            get { return _Indicateur; }
            set { Set(() => Indicateur, ref _Indicateur, value); }
        }
        #endregion
        public RelayCommand<object> UpdateTarifCommand
        {
            get
            {
                return _UpdateTarifCommand ?? (_UpdateTarifCommand = new RelayCommand<object>((obj) =>
                {
                    // Any other argument type is ignored. If NewValue is null, reading Value
                    // throws, and the catch below logs it.
                    var valueChangedArgs = obj as System.Windows.RoutedPropertyChangedEventArgs<double?>;
                    if (valueChangedArgs != null)
                    {
                        try
                        {
                            // The new value goes to the bridge object, not to this view model's
                            // Tarif property.
                            var newval = valueChangedArgs.NewValue.Value;
                            switch (this.ActionType)
                            {
                                case SpecialActionType.ConfigurerBridge:
                                    var aBridge = _ResultBase as ActeBridgeVM;
                                    if (aBridge != null)
                                    {
                                        // A CMU acte whose CMU status is not invalidated takes the
                                        // value as its CMU tariff. Any other acte takes it as its
                                        // standard tariff.
                                        if (aBridge.CMU && !aBridge.CMUInvalidate)
                                        {
                                            aBridge.TarifCMU = newval;
                                        }
                                        else
                                        {
                                            aBridge.TarifStandard = newval;
                                        }
                                        // The context name is the messenger token, so only
                                        // recipients registered under the same context get the
                                        // total-change notification.
                                        this.MessengerInstance.Send(new NotificationMessage(this, MvvmMessengerHelper.TOTAL_TARIF_BRIDGE_CHANGE), this._context.ContextName);
                                    }
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            this._logger?.Error("SpecialActionActeResultVisualizationViewModel - Erreur lors de la modification du tarif de l'acte", ex, false);
                        }

                    }
                }));
            }
        }


        public RelayCommand WarningMontantDoubleClickCommand
        {
            get
            {
                // Applies only while a warning is shown, which also means never when ceilings are
                // disabled or the indicator is NonRemboursable. For example, tarif 120 with
                // plafond 100 sets Tarif to 100. That raises IsWarningMontant again, and it is now
                // false.
                return _WarningMontantDoubleClickCommand ?? (_WarningMontantDoubleClickCommand = new RelayCommand(() =>
                {
                    if (IsWarningMontant)
                    {
                        if (_MontantPlafond > 0 && _Tarif > (double)_MontantPlafond)
                        {
                            //applique le montant du plafond
                            Tarif = (double)_MontantPlafond;
                            return;
                        }
                        else if (Remboursement > 0 && _Tarif < Remboursement)
                        {
                            Tarif = Remboursement;
                        }
                    }

                }));
            }
        }
    }
}
