/*
 * Second data part of a quote line. It repeats Devis1V3's six identifying keys, then holds the
 * pricing figures (sale price, purchase price, charges, service amount, forced reimbursements),
 * several flags, a reserved byte block and Soin2V3/Soin3V3 details. Each property except
 * MontantRemise carries a CaldelixConversion key, which is the key-to-property pairing to check
 * when adding a field.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;


namespace PeltaTro.EntitiesV3
{
    public class Devis2V3
    {
        [CaldelixConversion("cabinet")]
        public short NumeroCabinet { get; set; }
        [CaldelixConversion("numPatient")]
        public uint NumeroClient { get; set; }
        [CaldelixConversion("numDev")]
        public short NumeroDevis { get; set; }
        [CaldelixConversion("numProp")]
        public short NumeroProposition { get; set; }
        [CaldelixConversion("date", CaldelixTypeV3 = "JDATL")]
        public DateTime DateDevis { get; set; }
        [CaldelixConversion("numLigne")]
        public short NumeroLigne { get; set; }
        /// <summary>
        /// This property's key is "NumeroDevis", not the "numDev" used by NumeroDevis above, and
        /// its type is int rather than short. The two properties are separate values, so keep both
        /// keys as they are.
        /// </summary>
        [CaldelixConversion("NumeroDevis")]
        public int NumeroDevisUnique { get; set; }
        /// <summary>
        /// Has no CaldelixConversion attribute, unlike its neighbours.
        /// </summary>
        public decimal MontantRemise { get; set; }
        [CaldelixConversion("rembSS_force")]
        public decimal RemboursementSecuForce { get; set; }
        [CaldelixConversion("rembMut_force")]
        public decimal RemboursementMutuelleForce { get; set; }
        [CaldelixConversion("NumSeance")]
        public short NumeroSeance { get; set; }
        [CaldelixConversion("prixVente")]
        public decimal PrixVente { get; set; }
        [CaldelixConversion("mntPrestSoins")]
        public decimal MontantPrestation { get; set; }
        [CaldelixConversion("mntCharge")]
        public decimal MontantCharges { get; set; }
        [CaldelixConversion("prixAchat")]
        public decimal PrixAchat { get; set; }
        [CaldelixConversion("isDMSM")]
        public bool IsDMSM { get; set; }
        [CaldelixConversion("isNPC")]
        public bool IsNPC { get; set; }
        [CaldelixConversion("ReserveDevis")]
        [MaxLength(67)]
        public byte[] ReserveDevis { get; set; }
        [CaldelixConversion("calculDone")]
        public bool IsCalculDone { get; set; }
        [CaldelixConversion("soin3")]
        public Soin3V3 Soin3 { get; set; }
        /// <summary>
        /// The property named Soin holds a Soin2V3 under key "soin2". Devis1V3.Soin is a different
        /// type (Soin1V3), so code that moves between the two parts cannot copy Soin directly.
        /// </summary>
        [CaldelixConversion("soin2")]
        public Soin2V3 Soin { get; set; }
    }
}
