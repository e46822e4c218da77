/*
 * Bundles the three parts of one quote line (Devis1V3, Devis2V3, DevisObsV3) and exposes the
 * line's identifying keys read from Devis1 alone.
 */
using System;

namespace PeltaTro.EntitiesV3
{
    public class DevisLigneV3
    {
        /// <summary>
        /// Creating all three parts up front keeps the key getters below working on a new instance,
        /// because they dereference Devis1 without a null check.
        /// </summary>
        public DevisLigneV3()
        {
            Devis1 = new Devis1V3();
            Devis2 = new Devis2V3();
            DevisObs = new DevisObsV3();
        }
        public Devis1V3 Devis1 { get; set; }
        public Devis2V3 Devis2 { get; set; }
        public DevisObsV3 DevisObs { get; set; }
        /// <summary>
        /// These read-only keys come only from Devis1, so values stored in Devis2 or DevisObs are
        /// never consulted. If Devis1 is replaced with null, these getters throw.
        /// </summary>
        public short NumeroCabinet { get { return Devis1.NumeroCabinet; } }
        public uint NumeroClient { get { return Devis1.NumeroClient; } }
        public short NumeroDevis { get { return Devis1.NumeroDevis; } }
        public DateTime DateDevis { get { return Devis1.DateDevis; } }
        public short NumeroProposition { get { return Devis1.NumeroProposition; } }
        public short NumeroLigne { get { return Devis1.NumeroLigne; } }
    }
}
