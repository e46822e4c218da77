/*
 * View model for one transfer, grouping its invoices, one-off payments and withholdings. The Is
 * flags are computed from the list contents, and TabIndex picks the first non-empty category.
 * Selecting a transfer broadcasts SELECT_VIREMENT through the messenger, but only while the
 * transfer is not cashed.
 */
using GalaSoft.MvvmLight;
using PeltaTro.EntitySV;
using SuiviTPLib.ViewModel;
using System.Collections.Generic;
using System.Linq;

namespace SuiviTPLib.Models
{
    public class VirementVM : ViewModelBase
    {
        public ReferenceVirement ReferenceVirement { get; set; }

        /// <summary>
        /// Only invoices carrying an AMO or AMC part count, so a list holding only part-less
        /// invoices gives false.
        /// </summary>
        public bool IsFSE { get { return ListFact102AvecPart != null && ListFact102AvecPart.Count > 0; } }

        public List<FseVM> ListFact102 { get; set; }
        
        /// <summary>
        /// Builds a new filtered list on every read and treats a null ListFact102 as empty.
        /// </summary>
        public List<FseVM> ListFact102AvecPart { get { return (ListFact102 ?? new List<FseVM>()).Where(f => f.PartAMO != null || f.PartAMC != null).ToList(); } }

        public bool IsPaiementsPonctuels { get { return ListPaiementsPonctuels != null && ListPaiementsPonctuels.Count > 0; } }

        public List<PaiementPonctuelVM> ListPaiementsPonctuels { get; set; }

        public bool IsRetenuesPonctuelles { get { return ListRetenuesPonctuelles != null && ListRetenuesPonctuelles.Count > 0; } }

        public List<RetenuePonctuelleVM> ListRetenuesPonctuelles { get; set; }

        private bool _virementEncaisse = false;
        public bool VirementEncaisse
        {
            get
            {
                return _virementEncaisse;
            }
            set
            {
                Set(ref _virementEncaisse, value);
            }
        }

        private bool _isSelected = false;
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // While cashed, the assignment is ignored and no message is sent, so IsSelected
                // keeps its previous value.
                if (VirementEncaisse == false)
                {
                    Set(ref _isSelected, value);
                    // The message is sent on every assignment, even when Set finds the value
                    // unchanged.
                    this.MessengerInstance.Send<GalaSoft.MvvmLight.Messaging.NotificationMessage>(new GalaSoft.MvvmLight.Messaging.NotificationMessage(this, MainViewModel.SELECT_VIREMENT));
                }
            }
        }

        public int TabIndex
        {
            get
            {
                // With no invoice parts and no payments, this returns 2 whether or not
                // withholdings exist.
                if (IsFSE) return 0;
                if (IsPaiementsPonctuels) return 1;
                return 2;
            }
        }

        public override string ToString()
        {
            // The nested joins flatten into a single semicolon row, and each null list contributes
            // an empty segment.
            return string.Join(";",
                ReferenceVirement,
                IsFSE,
                string.Join(";", ListFact102 ?? new List<FseVM>()),
                IsPaiementsPonctuels,
                string.Join(";", ListPaiementsPonctuels ?? new List<PaiementPonctuelVM>()),
                IsRetenuesPonctuelles,
                string.Join(";", ListRetenuesPonctuelles ?? new List<RetenuePonctuelleVM>()));
        }
    }
}
