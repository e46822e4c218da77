/*
 * Collects a PEC amount attached to an FSE number, entered either as a list of actes with their
 * own PEC amounts or as one total for the whole FSE. It also decides whether the OK button may be
 * enabled. Changing the mode, the total or the number, or adding an acte, raises CanValidate. A
 * UPDATE_MONTANT_TOTAL notification received through the messenger re-raises the computed total
 * and CanValidate. ResetSaisiePEC clears every entry and records that a reset happened, which lets
 * CanValidate accept an empty entry.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using CalbeVo.Diagnostic;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace LordaLin.ViewModel.PEC
{
    public class SaisieFsePECViewModel : ViewModelBase
    {
        private readonly ILogManager _logger;
        private bool bResetEffectue = false;
        private SaisiePECType _saisiePECType;
        private decimal? _montantTotalPEC = null;
        private string _numeroFsePEC;
        private ObservableCollection<ActePECViewModel> _listeActesPEC = new ObservableCollection<ActePECViewModel>();
        private RelayCommand _resetCommand;

        public SaisieFsePECViewModel(ILogManager logger)
        {
            _logger = logger;

            // In the designer only, the list is filled with ten sample actes numbered 1 to 10,
            // with amounts 551.50 to 560.50 and a PEC of 0.
            if (DesignerProperties.GetIsInDesignMode(new System.Windows.DependencyObject()))
            {
                SaisiePECType = SaisiePECType.ParActes;

                for (uint i = 1; i <= 10; i++)
                {
                    _listeActesPEC.Add(new ActePECViewModel(i
                        , DateTime.Now.Date
                        , "HBLD036"
                        , 550.50M + i
                        , 0));
                }
            }

            // Whenever any sender posts UPDATE_MONTANT_TOTAL on this messenger, the total and the
            // OK state are refreshed; the message carries no amount, so the total is recomputed
            // from the list.
            MessengerInstance.Register<NotificationMessage>(this, null, x =>
            {
                if (x.Notification == MvvmMessengerHelper.UPDATE_MONTANT_TOTAL)
                {
                    RaisePropertyChanged(() => TotalActesPECComputed);
                    RaisePropertyChanged(() => CanValidate);
                }
            });
        }

        #region Type de saisie PEC : par actes ou forfaitaire
        public SaisiePECType SaisiePECType
        {
            get
            {
                return _saisiePECType;
            }
            set
            {
                if (Set(nameof(SaisiePECType), ref _saisiePECType, value))
                {
                    RaisePropertyChanged(() => CanValidate);
                }
            }
        }
        #endregion

        #region Montant total de la PEC (uniquement en cas de saisie forfaitaire)
        public decimal? MontantTotalPEC
        {
            get
            {
                if(!_montantTotalPEC.HasValue)
                {
                    return null;
                }
                // Rounded on read to two places with midpoints away from zero, e.g. 12.345 gives
                // 12.35; the field keeps the unrounded value, and the setter compares against it.
                return Math.Round(_montantTotalPEC.Value, 2, MidpointRounding.AwayFromZero);
            }
            set
            {
                if (Set(nameof(MontantTotalPEC), ref _montantTotalPEC, value))
                {
                    RaisePropertyChanged(() => CanValidate);
                }
            }
        }
        #endregion

        #region Liste des actes PEC en cas de saisie par acte

        public ObservableCollection<ActePECViewModel> ListeActesPEC
        {
            get
            {
                return _listeActesPEC;
            }
            set
            {
                Set(nameof(ListeActesPEC), ref _listeActesPEC, value);
            }
        }

        #endregion

        #region Numéro FSE auquel est rattaché la PEC
        public string NumeroFsePEC
        {
            get
            {
                return _numeroFsePEC;
            }
            set
            {
                if (Set(nameof(NumeroFsePEC), ref _numeroFsePEC, value))
                {
                    RaisePropertyChanged(() => CanValidate);
                }
            }
        }
        #endregion

        #region Total calculé
        /// <summary>
        /// An acte with no PEC amount counts as 0, and an empty list gives 0.
        /// </summary>
        public decimal TotalActesPECComputed => ListeActesPEC.Sum(x => x.MontantPEC.GetValueOrDefault());
        #endregion

        #region Gestion activation bouton OK
        public bool CanValidate
        {
            get
            {
                // First case: a number is entered and the amount for the current mode is positive,
                // e.g. ParActes with actes whose PEC amounts total 120.50.
                if
                (
                    !String.IsNullOrEmpty(NumeroFsePEC)
                    &&
                    (
                        (SaisiePECType == SaisiePECType.ParActes && TotalActesPECComputed > 0.0M)
                        ||
                        (SaisiePECType == SaisiePECType.PourFse && MontantTotalPEC > 0.0M)
                    )
                )
                {
                    return true;
                }

                // Second case, only after a reset: no number and a zero amount, meaning the PEC is
                // cleared. In ParActes, clearing every acte sums to 0 and passes; in PourFse a
                // null total never equals 0.0M under lifted comparison, so only an explicit 0
                // passes.
                if
                (
                    String.IsNullOrEmpty(NumeroFsePEC)
                    &&
                    bResetEffectue
                    &&
                    (
                        (SaisiePECType == SaisiePECType.ParActes && TotalActesPECComputed == 0.0M)
                        ||
                        (SaisiePECType == SaisiePECType.PourFse && MontantTotalPEC == 0.0M)
                    )
                )
                {
                    return true;
                }

                return false;
            }
        }
        #endregion

        #region Méthodes utilitaires
        /// <summary>
        /// Amounts arrive in cents and the date as an integer converted by GetDateFromDateLongue;
        /// e.g. mnt 12050 and mntPEC 3000 become 120.50 and 30.00. Both notifications are raised
        /// here because adding to the collection does not raise them by itself.
        /// </summary>
        public void AddActePec(uint num, int date, string code, int mnt, int mntPEC)
        {
            ListeActesPEC.Add(
                new ActePECViewModel
                (
                    num
                  , CaldelixNetLib.Converter.CaldelixHelper.GetDateFromDateLongue(date)
                  , code
                  , ((decimal) mnt) / 100
                  , ((decimal) mntPEC) / 100
                )
            );

            RaisePropertyChanged(() => TotalActesPECComputed);
            RaisePropertyChanged(() => CanValidate);
        }

        public void ResetSaisiePEC()
        {
            // Set before the setters below run, so the CanValidate notifications they raise
            // already see the reset state; nothing sets it back to false.
            bResetEffectue = true;
            foreach (ActePECViewModel acte in ListeActesPEC)
            {
                acte.MontantPEC = null;
            }
            MontantTotalPEC = null;
            // Empty rather than null, but CanValidate treats both alike through IsNullOrEmpty.
            NumeroFsePEC = String.Empty;
        }
        #endregion

        #region Commandes 
        public System.Windows.Input.ICommand ResetCommand
        {
            get
            {
                return _resetCommand ?? (_resetCommand = new RelayCommand(() => { ResetSaisiePEC(); }));
            }
        }
        #endregion
    }
}
