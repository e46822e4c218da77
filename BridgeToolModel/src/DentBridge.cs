/*
 * Extends a tooth with pillar, material and base flags for use in a bridge, and supplies two
 * orderings and material labels. The copy constructor builds a DentBridge from a Dent and derives
 * the pillar flag from absence. DentBridgeComparer sorts by Position; DentBridgeCenterComparer
 * sorts by the last digit of Numero, then by the remaining digits. DentBridgeHelper maps each
 * material to a display name and a one-letter code.
 */
using System;
using System.Collections.Generic;

namespace BridgeToolModel
{
    public enum DentBridgeMateriau
    {
        Resine,
        Ceramique,
        Metal
    }

    public class DentBridge : Dent
    {
        private bool _estPilier;
        private DentBridgeMateriau _materiau;
        private bool _estBase;

        public bool EstPilier { get { return _estPilier; } set { _estPilier = value; RaisePropertyChanged("EstPilier"); } }
        public DentBridgeMateriau Materiau
        {
            get { return this._materiau; }
            set { this._materiau = value; RaisePropertyChanged("Materiau"); }
        }
        /// <summary>
        /// Recomputed from Materiau on each read; no notification fires for MateriauCode when
        /// Materiau changes.
        /// </summary>
        public string MateriauCode { get {  return DentBridgeHelper.GetCodeMateriau(Materiau); } }
        public bool EstBase
        {
            get { return this._estBase; }
            set { this._estBase = value; RaisePropertyChanged("EstBase"); }
        }
        public DentBridge() { }

        /// <summary>
        /// Materiau is not copied and keeps the enum default, Resine; EstBase stays false.
        /// </summary>
        public DentBridge(Dent d)
        {
            Numero = d.Numero;
            Position = d.Position;
            NRD = d.NRD;
            EstArcadeSup = d.EstArcadeSup;
            Absente = d.Absente;
            Selectionnee = d.Selectionnee;

            // A present tooth becomes a pillar, an absent one does not.
            EstPilier = !(d.Absente);
        }
    }

    public class DentBridgeComparer : IComparer<DentBridge>
    {
        public int Compare(DentBridge x, DentBridge y)
        {
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                else
                {
                    // Nulls sort first here, unlike BridgeComparer which puts them last.
                    return -1;
                }
            }
            else
            {
                if (y == null)
                {
                    return 1;
                }
                else
                {
                    return x.Position.CompareTo(y.Position);
                }
            }
        }
    }

    public class DentBridgeCenterComparer : IComparer<DentBridge>
    {
        public int Compare(DentBridge x, DentBridge y)
        {
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (y == null)
                {
                    return 1;
                }
                else
                {
                    // Numbers 21 and 11 share last digit 1, so they compare 2 against 1 and 11
                    // comes first; 12 against 21 compares last digits 2 and 1, so 21 comes first.
                    if (x.Numero % 10 == y.Numero % 10)
                        return (x.Numero / 10).CompareTo(y.Numero / 10);
                    else
                        return (x.Numero % 10).CompareTo(y.Numero % 10);
                }
            }
        }
    }

    public static class DentBridgeHelper
    {
        public static string GetDentBridgeMateriauName(DentBridgeMateriau materiau)
        {
            switch (materiau)
            {
                case DentBridgeMateriau.Resine: return "Résine";
                case DentBridgeMateriau.Metal: return "Métal";
                case DentBridgeMateriau.Ceramique: return "Céramique";
                // Values outside the three named members, such as a cast integer, give an empty
                // string.
                default: return string.Empty;
            }
        }

        public static string GetCodeMateriau(DentBridgeMateriau materiau)
        {
            switch (materiau)
            {
                case DentBridgeMateriau.Ceramique: return "C";
                case DentBridgeMateriau.Metal: return "M";
                case DentBridgeMateriau.Resine: return "R";
                default: return string.Empty;
            }
        }

    }
}
