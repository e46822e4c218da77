/*
 * Holds an invoice response: a number, a type, the lot it belongs to with its date, and processing
 * and insurance codes, each mapped to a source field.
 */
using PeltaTro.Framework.Job;
using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    public class FactureRsp
    {
        [CaldelixConversion("NumeroFacture", null)]
        public uint NumeroFacture { get; set; }

        [CaldelixConversion("DateFacture", null, CaldelixTypeV3 = "JDATL")]
        public DateTime DateFacture { get; set; }

        [CaldelixConversion("TypeFacture", null)]
        [MaxLength(1)]
        public string TypeFacture { get; set; }

        /// <summary>
        /// The lot number is a string of at most three characters here, whereas FseV3 and DreV3
        /// keep NumeroLOT as a short.
        /// </summary>
        [CaldelixConversion("NumeroLot", null)]
        [MaxLength(3)]
        public string NumeroLot { get; set; }

        [CaldelixConversion("DateLot", null, CaldelixTypeV3 = "JDATL")]
        public DateTime DateLot { get; set; }

        [CaldelixConversion("TypeTraitementAMC", null)]
        [MaxLength(1)]
        public string TypeTraitementAMC { get; set; }

        [CaldelixConversion("NatureAssurance", null)]
        [MaxLength(2)]
        public string NatureAssurance { get; set; }
    }
}
