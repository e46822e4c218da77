/*
 * Third block of a care record, matched to the others through DateSoin and NumeroSoin, adding a
 * secondary colour, a graphic tooth code and a care basket value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    public class Soin3V3
    {
        [CaldelixConversion("Date", CaldelixTypeV3 = "JDATL")]
        public DateTime DateSoin { get; set; }

        [CaldelixConversion("numSoin")]
        public uint NumeroSoin { get; set; }

        [CaldelixConversion("colorSecondary")]
        public uint CouleurSecondaire { get; set; }

        /// <summary>
        /// Up to 32 bytes.
        /// </summary>
        [MaxLength(32)]
        [CaldelixConversion("codeGraphiqueDent")]
        public List<byte> CodeGraphiqueDent { get; set; }

        [CaldelixConversion("panierDeSoin")]
        public byte PanierDeSoin { get; set; }
    }
}
