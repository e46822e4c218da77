/*
 * Holds the date and the two amounts (AMO and AMC) for a forced accounting entry. It also exposes
 * IsForcerValide, which each of the three setters re-announces whenever its value actually
 * changes.
 */
using System;
using GalaSoft.MvvmLight;

namespace SuiviTPLib.ViewModel
{
    public class ForcageComptaViewModel : ViewModelBase
    {
        private DateTime? dateForcage;
        private decimal montantAMOForce;
        private decimal montantAMCForce;

        public DateTime? DateForcage
        {
            get { return dateForcage; }
            // Set returns true only when the value differs, so IsForcerValide is re-announced only
            // on a real change.
            set { if(Set(ref dateForcage, value)) RaisePropertyChanged(() => IsForcerValide); }
        }

        public string TextAMO { get; set; }
        public string TextAMC { get; set; }

        public bool IsPartAMO { get; set; }
        public bool IsPartAMC { get; set; }

        public decimal MontantAMOForce
        {
            get { return montantAMOForce; }
            set { if (Set(ref montantAMOForce, value)) RaisePropertyChanged(() => IsForcerValide); }
        }

        public decimal MontantAMCForce
        {
            get { return montantAMCForce; }
            set { if (Set(ref montantAMCForce, value)) RaisePropertyChanged(() => IsForcerValide); }
        }

        /// <summary>
        /// Example: date set, AMO 0, AMC 12.50 gives true. Date set with both amounts 0 gives
        /// false, as does no date.
        /// </summary>
        public bool IsForcerValide => dateForcage.HasValue && (MontantAMOForce > 0 || MontantAMCForce > 0);
    }
}
