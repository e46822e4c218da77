/*
 * Presents one chosen CCAM act among the candidates for a bridge, for binding. The candidate list
 * sits in ActesParams. Whenever the selected index changes, UpdateActeSelectionData copies the
 * chosen ActeElementCCAM's code, label, tariffs, colours and type into bindable properties. It
 * then announces the change on the messenger, keyed by the context name, so the owning BridgeVM
 * can recompute its totals. Tarif and TarifEuros pick the CMU or the standard tariff from the CMU
 * flags, and the Nb counters summarise the Dents list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridgeToolLib.Data;
using BridgeToolLib.Model;
using AssistantContext;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;

namespace BridgeToolLib.ViewModel
{
    public class ActeBridgeVM : ViewModelBase, IComparable
    {
        public readonly IContext _context;
        public readonly IDataAccess _dataAccess;
        #region Attributs
        private ObservableCollection<ActeElementCCAM> _ActesParams = new ObservableCollection<ActeElementCCAM>();
        private int _ActeSelectionIndex;
        private string _Libelle = string.Empty;
        private string _CodeCCAM = string.Empty;
        private PanierDeSoin _Panier;
        private ActeType _Type;
        private bool _CMUInvalidate;
        private bool _CMU;
        public bool _PEC_CMU;
        /// <summary>
        /// NaN marks that no overrun has been taken from an act yet; UpdateActeSelectionData only
        /// fills Depassement while it still holds NaN.
        /// </summary>
        private DepassementBridge _depassement = DepassementBridge.NaN;

        private double _Remboursement;
        private double _TarifStandard;
        private double _TarifCMU;
        private string _NumerosDents = string.Empty;
        private List<DentBridgeVM> _Dents = new List<DentBridgeVM>();
        private string _refActe = string.Empty;
        private ushort? _CodeGraph = 0;
        private int _Positionnement = 0;
        private string _CouleurActe = string.Empty;
        private string _CouleurActe2 = string.Empty;
        #endregion

        #region Constructeurs
        public ActeBridgeVM(IContext context, IDataAccess dataAccess)
        {
            _context = context;
            _dataAccess = dataAccess;
        }


        /// <summary>
        /// Loads the first candidate directly with index 0, because the field already holds 0 and
        /// setting ActeSelectionIndex to 0 would not trigger a reload; the property change is then
        /// raised so views pick up the index.
        /// </summary>
        public ActeBridgeVM(IContext context, IDataAccess dataAccess, List<ActeElementCCAM> actes, string numdent)
            : this(context, dataAccess)
        {
            NumerosDents = numdent;
            ActesParams = new ObservableCollection<ActeElementCCAM>(actes);
            UpdateActeSelectionData(0);
            RaisePropertyChanged(() => ActeSelectionIndex);
        }
        #endregion

        #region Proriétés

        public ObservableCollection<ActeElementCCAM> ActesParams
        {
            get => _ActesParams;
            set => Set(ref _ActesParams, value);
        }
        public int ActeSelectionIndex { get => _ActeSelectionIndex;
            set
            {
                // Set returns false when the value is unchanged, so reselecting the same index
                // does not reload the data or resend the notification.
                if (Set(ref _ActeSelectionIndex, value))
                    UpdateActeSelectionData();
            }
        }

        public PanierDeSoin Panier { get => _Panier; set => Set(ref _Panier, value); }
        public ActeType Type { get => _Type; set => Set(ref _Type, value); }

        public string Libelle { get => _Libelle; set => Set(ref _Libelle, value);}
        public string CodeCCAM { get => _CodeCCAM; set => Set(ref _CodeCCAM, value); }
        public DepassementBridge Depassement { get => _depassement; set => Set(ref _depassement, value); }
        public bool IsDesactivePlafond => _context.IsDesactivePlafond;
        public bool EstBase => Type == ActeType.Base;
        public bool CMUInvalidate { get => _CMUInvalidate; set => Set(ref _CMUInvalidate, value); }
        public bool CMU { get => _CMU; set => Set(ref _CMU, value); }

        public bool PEC_CMU { get => _PEC_CMU; set => Set(ref _PEC_CMU, value); }

        public string NumerosDents { get => _NumerosDents; set => Set(ref _NumerosDents, value); }
        public List<DentBridgeVM> Dents
        {
            get => _Dents;
            set => Set(ref _Dents, value);
        }

        public double Remboursement
        {
            get => _Remboursement;
            set
            {
                Set(ref _Remboursement, value);
            }
        }
        public string RemboursementEuros => $"{Remboursement} €";
        public double TarifStandard
        {
            get => _TarifStandard;
            set
            {
                Set(ref _TarifStandard, value);
            }
        }
        public double TarifCMU
        {
            get => _TarifCMU;
            set
            {
                Set(ref _TarifCMU, value);
            }
        }
        public string TarifEuros
        {
            get
            {
                // The CMU tariff applies only while CMU is on and CMUInvalidate is off; with CMU
                // true and CMUInvalidate also true, the standard tariff is shown.
                if (CMU && !CMUInvalidate)
                    return $"{TarifCMU} €";
                return $"{TarifStandard} €";
            }
        }
        public double Tarif
        {
            get
            {
                // Same choice as TarifEuros; BridgeVM.Prix sums this value over its acts.
                if (CMU && !CMUInvalidate)
                    return TarifCMU;
                return TarifStandard;
            }
        }

        public string RefActe { get => _refActe; set => Set(ref _refActe, value); }
        public string RefActeJFormat
        {
            get
            {
                string acte = RefActe;
                // Pads on the right with spaces to six characters, so "AB12" gets two trailing
                // spaces; references of six or more characters are returned unchanged.
                while (acte.Length < 6)
                {
                    acte += " ";
                }
                return acte;
            }
        }

        public int? NbPilier => Dents.Where(d => d.EstPilier)?.Count();
        /// <summary>
        /// Inter elements are every dent not marked as a pillar.
        /// </summary>
        public int? NbInter => Dents.Where(d => !d.EstPilier)?.Count();
        public int? NbElemMetal => Dents.Where(d => d.Materiau == BridgeMateriau.Metal)?.Count();
        public int? NbElemCeram => Dents.Where(d => d.Materiau == BridgeMateriau.Ceramometallique)?.Count();
        public int? NbPilierMetal => Dents.Where(d => d.EstPilier && d.Materiau == BridgeMateriau.Metal)?.Count();
        public int? NbPilierCeram => Dents.Where(d => d.EstPilier && d.Materiau == BridgeMateriau.Ceramometallique)?.Count();
        public int? NbInterMetal => Dents.Where(d => !d.EstPilier && d.Materiau == BridgeMateriau.Metal)?.Count();
        public int? NbInterCeram => Dents.Where(d => !d.EstPilier && d.Materiau == BridgeMateriau.Ceramometallique)?.Count();
        public int Positionnement { get => _Positionnement; set => Set(ref _Positionnement, value); }
        public string CodeMateriaux { get; set; }


        public ushort? CodeGraph { get => _CodeGraph; set => Set(ref _CodeGraph, value); }
        public string CouleurActe { get => _CouleurActe; set => Set(ref _CouleurActe, value); }
        public string CouleurActe2 { get => _CouleurActe2; set => Set(ref _CouleurActe2, value); }

        #endregion

        #region Functions
        /// <summary>
        /// Without an index, reloads from the current ActeSelectionIndex. An index outside
        /// ActesParams, including any index when the list is empty, leaves every property as it
        /// was, but the notification is still sent.
        /// </summary>
        private void UpdateActeSelectionData(int? index = null)
        {
            int i = index ?? ActeSelectionIndex;
            if (i >= 0 && i < ActesParams.Count)
            {
                var actInfo = ActesParams[i];
                RefActe = actInfo.RefActe;
                CodeCCAM = actInfo.CodeCCAMStr;
                Libelle = actInfo.Libelle;
                Remboursement = actInfo.Remboursement;
                TarifStandard = actInfo.TarifStandard;
                TarifCMU = actInfo.TarifCMU;
                // Once an overrun value is set, later selections keep it instead of taking the new
                // act's value.
                if (Depassement == DepassementBridge.NaN)
                    Depassement = actInfo.Depassement;
                Panier = actInfo.Panier;
                Type = actInfo.Type;
                PEC_CMU = actInfo.PEC_CMU;
                CodeGraph = actInfo.CodeGraph;
                CouleurActe = actInfo.CouleurActe;
                CouleurActe2 = actInfo.CouleurActe2;
                // Tarif, TarifEuros and RemboursementEuros are computed from the values above and
                // have no setter, so their change must be raised by hand.
                RaisePropertyChanged(() => Tarif);
                RaisePropertyChanged(() => TarifEuros);
                RaisePropertyChanged(() => RemboursementEuros);
            }
            // BridgeVM listens for this message under the same context name and refreshes its
            // totals when the sender is one of its acts.
            MessengerInstance.Send<NotificationMessage>(new NotificationMessage(this, "ActeSelectionChanged"), _context.ContextName);
        }
        #endregion

        /// <summary>
        /// The clone shares the context, data access, candidate list and Dents list with this
        /// instance.
        /// </summary>
        public ActeBridgeVM ShallowCopy()
        {
            return (ActeBridgeVM)MemberwiseClone();
        }

        /// <summary>
        /// Only ActesParams gets new elements, each a DeepCopy of the original's; Dents and the
        /// other references stay shared with this instance.
        /// </summary>
        public ActeBridgeVM DeepCopy()
        {
            var rst = ShallowCopy();
            rst.ActesParams = new ObservableCollection<ActeElementCCAM>();
            foreach (var acte in ActesParams)
            {
                rst.ActesParams.Add(acte.DeepCopy());
            }
            return rst;
        }
        /// <summary>
        /// Orders by act Type only; other objects compare as equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is ActeBridgeVM c)
            {
                return Type.CompareTo(c.Type);
            }
            return 0;
        }
    }
}
