/*
 * Holds one FSP record: its number, cabinet, date and state, the TP_AMO and TP_AMC flags, the
 * amounts, patient identity fields, and forced-state fields. Each property is mapped to a source
 * field name. Unlike FseV3 and DreV3, it keeps a total amount and per-part amounts as well as
 * forced amounts.
 */
using PeltaTro.Framework.Job;
using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    public class FspV3
    {
        [CaldelixConversion("Numero", null)]
        public int Numero { get; set; }

        [CaldelixConversion("Cabinet", null)]
        public short Cabinet { get; set; }

        /// <summary>
        /// DateFSP reads the source field "Date", as DateFSE does in FseV3.
        /// </summary>
        [CaldelixConversion("Date", null, CaldelixTypeV3 = "JDATL")]
        public DateTime DateFSP { get; set; }

        [CaldelixConversion("Etat", null)]
        public short Etat { get; set; }

        [CaldelixConversion("TP_AMO", null)]
        public bool TP_AMO { get; set; }

        [CaldelixConversion("TP_AMC", null)]
        public bool TP_AMC { get; set; }

        /// <summary>
        /// Montant, MontantAMO and MontantAMC carry no CaldelixTypeV3 tag, while the forced amounts
        /// below are tagged "JMONT", so the two groups are declared differently for conversion.
        /// </summary>
        [CaldelixConversion("Montant", null)]
        public decimal Montant { get; set; }

        [CaldelixConversion("MontantAMO", null)]
        public decimal MontantAMO { get; set; }

        [CaldelixConversion("MontantAMC", null)]
        public decimal MontantAMC { get; set; }

        [CaldelixConversion("DateNaissance", null, CaldelixTypeV3 = "JDATL")]
        public DateTime DateNaissance { get; set; }

        /// <summary>
        /// NumeroSS, Nom and Prenom are bounded at 33, 81 and 81 characters.
        /// </summary>
        [CaldelixConversion("NumeroSS",null)]
        [MaxLength(33)]
        public string NumeroSS { get; set; }

        [CaldelixConversion("Nom",null)]
        [MaxLength(81)]
        public string Nom { get; set; }

        [CaldelixConversion("Prenom",null)]
        [MaxLength(81)]
        public string Prenom { get; set; }

        [CaldelixConversion("IsForcePartAMCPaye", null)]
        public bool IsForcePartAMCPaye { get; set; }

        [CaldelixConversion("IsForceEtatEncaisse", null)]
        public bool IsForceEtatEncaisse { get; set; }

        /// <summary>
        /// DateForceEtatEncaisse has no "JDATL" tag, unlike DateFSP and DateNaissance.
        /// </summary>
        [CaldelixConversion("DateForceEtatEncaisse", null)]
        public DateTime DateForceEtatEncaisse { get; set; }

        /// <summary>
        /// Among the record classes here, IsMasquerSuiviTP appears only in this one.
        /// </summary>
        [CaldelixConversion("IsMasquerSuiviTP", null)]
        public bool IsMasquerSuiviTP { get; set; }

        [CaldelixConversion("IsInscritLitige", null)]
        public bool IsInscritLitige { get; set; }

        [CaldelixConversion("MontantAMOForce", null, CaldelixTypeV3 = "JMONT")]
        public decimal MontantAMOForce { get; set; }

        [CaldelixConversion("MontantAMCForce", null, CaldelixTypeV3 = "JMONT")]
        public decimal MontantAMCForce { get; set; }
    }
}
