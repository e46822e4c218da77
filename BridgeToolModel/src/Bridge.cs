/*
 * Models a bridge as observable collections of teeth and acts, with price and base-reimbursement
 * totals summed from the acts on every read, and orders bridges by material. Notifications for the
 * totals fire only when the Actes collection is replaced; adding or removing acts inside the
 * existing collection makes the Bridge itself raise nothing for Prix or BaseRembSecu, so a new
 * collection must be assigned for bound totals to update. BridgeComparer reads each bridge's Dents
 * to rank all-resin bridges first, then by ceramic count.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media.Imaging;

namespace BridgeToolModel
{
    public class Bridge : ObservableObject
    {
        private bool _estProvisoire;

        private ObservableCollection<DentBridge> _Dents;
        private ObservableCollection<ActeBridge> _Actes;

        public bool EstProvisoire
        {
            get { return _estProvisoire; }
            set
            {
                _estProvisoire = value;
                RaisePropertyChanged("EstProvisoire");
            }
        }
        public int Id { get; set; }
        public string Name { get; set; }
        public BitmapImage Image { get; set; }

        /// <summary>
        /// Sums each act's Tarif, so the CMU or standard amount is picked per act; an empty Actes
        /// gives 0, and a null Actes throws.
        /// </summary>
        public double Prix { get { double x = 0.0; foreach (ActeBridge a in Actes) x += a.Tarif; return x; } }
        public string PrixEuros { get { return Prix.ToString() + " €"; } }

        public double BaseRembSecu { get { double x = 0.0; foreach (ActeBridge a in Actes) x += a.Rembousement; return x; } }
        public string BaseRembSecuEuros { get { return BaseRembSecu.ToString() + " €"; } }

        public ObservableCollection<DentBridge> Dents
        {
            get { return _Dents; }
            set
            {
                _Dents = value;
                RaisePropertyChanged("Dents");
            }
        }
        /// <summary>
        /// Lets a caller signal that Dents changed without replacing the collection.
        /// </summary>
        public void RefreshDentsSelection()
        {
            RaisePropertyChanged("Dents");
        }

        public ObservableCollection<ActeBridge> Actes
        {
            get { return _Actes; }
            // Also announces the four totals, since they are computed from this collection and
            // have no setters of their own.
            set
            {
                _Actes = value;
                RaisePropertyChanged("Actes");
                RaisePropertyChanged("Prix");
                RaisePropertyChanged("PrixEuros");
                RaisePropertyChanged("BaseRembSecu");
                RaisePropertyChanged("BaseRembSecuEuros");
            }
        }

        /// <summary>
        /// Both collections start empty so the totals and the comparer can iterate them without
        /// null checks.
        /// </summary>
        public Bridge()
        {
            Dents = new ObservableCollection<DentBridge>();
            Actes = new ObservableCollection<ActeBridge>();
        }
    }


    /// <summary>
    /// Orders bridges made entirely of resin first, then the rest by descending ceramic tooth
    /// count; nulls sort last.
    /// </summary>
    public class BridgeComparer : IComparer<Bridge>
    {
        public int Compare(Bridge x, Bridge y)
        {
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                if (y == null)
                {
                    return -1;
                }
                else
                {
                    int xnbresine, xnbceram, ynbresine, ynbceram;

                    xnbresine = x.Dents.Where(d => d.Materiau == DentBridgeMateriau.Resine).Count();
                    xnbceram = x.Dents.Where(d => d.Materiau == DentBridgeMateriau.Ceramique).Count();
                    ynbresine = y.Dents.Where(d => d.Materiau == DentBridgeMateriau.Resine).Count();
                    ynbceram = y.Dents.Where(d => d.Materiau == DentBridgeMateriau.Ceramique).Count();

                    // A bridge counts as all resin only if it has at least one tooth and every
                    // tooth is resin; an empty bridge falls through to the ceramic comparison with
                    // a count of 0.
                    if ((xnbresine != 0) && (xnbresine == x.Dents.Count))
                    {
                        if ((ynbresine != 0) && (ynbresine == y.Dents.Count))
                            return 0;
                        else
                            return -1;
                    }
                    else
                    {
                        if ((ynbresine != 0) && (ynbresine == y.Dents.Count))
                            return 1;
                        else
                        {
                            // For example x with 3 ceramic teeth and y with 1 gives -1, so x sorts
                            // first; equal counts keep them tied.
                            if (xnbceram == ynbceram)
                                return 0;
                            else
                            {
                                if (xnbceram > ynbceram)
                                    return -1;
                                else
                                    return 1;
                            }
                        }
                    }
                }

            }
        }
    }
}
