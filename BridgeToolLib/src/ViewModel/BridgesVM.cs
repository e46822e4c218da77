/*
 * Groups the dents and chosen acts of one bridge and totals its price and insurance reimbursement
 * for display. Each BridgeVM subscribes on the messenger under its context name when it is built.
 * It refreshes its totals whenever one of its own ActeBridgeVM items reports a changed selection,
 * and the finalizer removes that subscription. DeepCopy rebuilds both collections and forces a new
 * subscription for the copy. BridgeComparer sorts bridges with all-resin bridges first, then by
 * their count of ceramo-metallic dents.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using AssistantContext;
using System.Windows.Media.Imaging;
using BridgeToolLib.Model;
using BridgeToolLib.Data;
using GalaSoft.MvvmLight.Messaging;

namespace BridgeToolLib.ViewModel
{
    public class BridgeVM : ViewModelBase
    {
        public readonly IContext _context;
        public readonly IDataAccess _dataAccess;
        /// <summary>
        /// Guards against registering the same handler twice; a memberwise clone copies it as true.
        /// </summary>
        private bool Registered = false;
        #region Attributs
        private int _Id;
        private string _Name = string.Empty;
        private BitmapImage _Image;
        private BridgeSpecificite _Specificite;
        private ObservableCollection<DentBridgeVM> _Dents = new ObservableCollection<DentBridgeVM>();
        private ObservableCollection<ActeBridgeVM> _Actes = new ObservableCollection<ActeBridgeVM>();
      
        #endregion

        #region Constructeurs
        public BridgeVM(IContext context, IDataAccess dataAccess)
        {
            _context = context;
            _dataAccess = dataAccess;
            RegisterMessages();
        }
        #endregion

        #region Destructeurs
        ~BridgeVM()
        {
            MessengerInstance.Unregister<NotificationMessage>(this, _context.ContextName);
        }
        #endregion

        public void RegisterMessages(bool force = false)
        {
            // force is needed for clones: they inherit Registered as true from the original and
            // would otherwise get no subscription of their own.
            if (!Registered || force)
            {
                // The handler only receives messages sent with this context's name as token, and
                // only reacts when the sender is in this bridge's Actes, so acts of other bridges
                // do not refresh it.
                MessengerInstance.Register<NotificationMessage>(this, _context.ContextName, x =>
                {
                    if (x.Notification == "ActeSelectionChanged" && Actes.Contains(x.Sender))
                    {
                        UpdateDisplayedData();
                    }
                });
                Registered = true;
            }
        }

        #region Propriétés
        public int Id { get => _Id; set => Set(ref _Id, value); }
        public string Name { get => _Name; set => Set(ref _Name, value); }
        public BitmapImage Image { get => _Image; set => Set(ref _Image, value); }
        public bool EstProvisoire => Specificite == BridgeSpecificite.Provisoire;
        public bool EstColle => Specificite == BridgeSpecificite.Colle;
        public BridgeSpecificite Specificite { get => _Specificite; set => Set(ref _Specificite, value); }
        public bool SpecificiteBase => (Specificite == BridgeSpecificite.CeramoCeram || Specificite == BridgeSpecificite.Colle || Specificite == BridgeSpecificite.Precieux);
        public bool HasSpecificite => Specificite !=0;
        public ObservableCollection<DentBridgeVM> Dents { get => _Dents; set => Set(ref _Dents, value); }
        public ObservableCollection<ActeBridgeVM> Actes { get => _Actes;
            set
            {
                // Replacing the collection raises the totals again, since Prix and BaseRembSecu
                // are computed from it.
                if (Set(ref _Actes, value))
                    UpdateDisplayedData();
            }
        }

        /// <summary>
        /// Prix Total des actes
        /// </summary>
        public double Prix
        {
            get
            {
                // Sum of each act's Tarif, so each act's CMU flags decide which tariff is counted:
                // acts at 120 and 80.5 give 200.5.
                double tarif = 0;
                foreach (ActeBridgeVM acte in Actes)
                {
                    tarif += acte.Tarif;
                }
                return tarif;
            }
        }
        public string PrixEuros => $"{Prix} €";
        /// <summary>
        /// Total des remboursements de l'assurance maladie
        /// </summary>
        public double BaseRembSecu
        {
            get
            {
                // Sum of each act's Remboursement, with no CMU choice: 70 and 30 give 100.
                double rmbsecu = 0;
                foreach (ActeBridgeVM acte in Actes)
                {
                    rmbsecu += acte.Remboursement;
                }
                return rmbsecu;
            }
        }
        public string BaseRembSecuEuros => $"{BaseRembSecu} €";
        #endregion

        #region Functions
        public void RefreshDentsSelection()
        {
            RaisePropertyChanged(() => Dents);
        }
        /// <summary>
        /// Raises every computed total together with Actes, since none of them has a setter that
        /// would raise it.
        /// </summary>
        public void UpdateDisplayedData()
        {
            RaisePropertyChanged(() => Actes);
            RaisePropertyChanged(() => Prix);
            RaisePropertyChanged(() => PrixEuros);
            RaisePropertyChanged(() => BaseRembSecu);
            RaisePropertyChanged(() => BaseRembSecuEuros);
        }
        #endregion
        public BridgeVM ShallowCopy()
        {
            return (BridgeVM)MemberwiseClone();
        }

        /// <summary>
        /// DeepCopy : Copy value of Actes and Dents, MemberWiseClone the rest
        /// </summary>
        /// <returns></returns>
        public BridgeVM DeepCopy()
        {
            var rst = ShallowCopy();
            rst.Dents = new ObservableCollection<DentBridgeVM>();
            foreach (var dent in Dents)
            {
                rst.Dents.Add(dent.DeepCopy());
            }
            rst.Actes = new ObservableCollection<ActeBridgeVM>();
            foreach (var acte in Actes)
            {
                rst.Actes.Add(acte.DeepCopy());
            }
            // Without this, selection changes on the clone's acts would not refresh the clone's
            // totals.
            rst.RegisterMessages(true);
            return rst;
        }
  
    }
    public class BridgeComparer : IComparer<BridgeVM>
    {
        public int Compare(BridgeVM x, BridgeVM y)
        {
            if (x == null)
            {
                if (y == null)
                {
                    // If x is null and y is null, they're
                    // equal. 
                    return 0;
                }
                // If x is null and y is not null, x
                // is greater. 
                return 1;
            }
            // If x is not null...
            //
            if (y == null)
                // ...and y is null, y is greater.
                return -1;
            
            // Counts resin and ceramo-metallic dents on both bridges; a bridge is all-resin only
            // when it has at least one dent and every dent is resin.
            int xResin = x.Dents.Where(d => d.Materiau == BridgeMateriau.Resine).Count();
            int xCeram = x.Dents.Where(d => d.Materiau == BridgeMateriau.Ceramometallique).Count();

            int yResin = y.Dents.Where(d => d.Materiau == BridgeMateriau.Resine).Count();
            int yCeram = y.Dents.Where(d => d.Materiau == BridgeMateriau.Ceramometallique).Count();

            // An empty bridge has zero resin dents, so it counts as mixed and falls through to the
            // ceramo-metallic comparison.
            if (xResin != 0 && xResin == x.Dents.Count)
            {
                if (yResin != 0 && yResin == y.Dents.Count)
                {
                    //X and y are same materiau (resin)
                    return 0;
                }
                else
                {
                    //Y is mixe so X is first
                    return -1;
                }
            }
            else if (yResin != 0 && yResin == y.Dents.Count)
            {
                // Only y is all-resin, so y sorts first.
                return 1;
            }
            else
            {
                // Neither bridge is all-resin: the one with more ceramo-metallic dents sorts
                // first, so 3 against 1 gives -1, and equal counts give 0.
                if (xCeram == yCeram)
                    return 0;
                else if (xCeram > yCeram)
                    return -1;
            }
            return 1;
        }
    }
}
