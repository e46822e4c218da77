/*
 * Plain data record for one quote line. It holds six identifying keys (cabinet, client, quote,
 * proposition, date, line number), a Soin1V3 and two reimbursement amounts. Every property carries
 * a CaldelixConversion key. The same six keys appear in Devis2V3 and DevisObsV3, and DevisLigneV3
 * reads them from this part only.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    public class Devis1V3
    {
        [CaldelixConversion("cabinet")]
        public short NumeroCabinet { get; set; }
        [CaldelixConversion("numPatient")]
        public uint NumeroClient { get; set; }
        [CaldelixConversion("numDev")]
        public short NumeroDevis { get; set; }
        [CaldelixConversion("numProp")]
        public short NumeroProposition { get; set; }
        /// <summary>
        /// The key set shared with Devis2V3 and DevisObsV3 (same names and "JDATL" date tag) is
        /// what lets the three parts of a quote line be matched together.
        /// </summary>
        [CaldelixConversion("date", CaldelixTypeV3 = "JDATL")]
        public DateTime DateDevis { get; set; }
        [CaldelixConversion("numLigne")]
        public short NumeroLigne { get; set; }
        [CaldelixConversion("soin")]
        public Soin1V3 Soin { get; set; }
        [CaldelixConversion("rembSS")]
        public decimal RemboursementSecu { get; set; }
        [CaldelixConversion("rembMut")]
        public decimal RemboursementMutuelle { get; set; }
    }
}
