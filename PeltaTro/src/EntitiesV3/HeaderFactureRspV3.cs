/*
 * Describes one returned invoice header record, with file, cabinet and invoice index fields,
 * nested RetourRsp and FactureRsp parts, and reconciliation and transfer details, each tied to a
 * storage field by its CaldelixConversion name. Its three key fields reuse the names that
 * LigneFactureRspV3 carries on each line.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using PeltaTro.EntitiesV3;

namespace PeltaTro.EntitiesV3
{
    public class HeaderFactureRspV3
    {
        [CaldelixConversion("NumeroFichier")]
        public UInt32 NumeroFichier { get; set; }

        [CaldelixConversion("Cabinet")]
        public Int16 Cabinet { get; set; }

        [CaldelixConversion("IndexFacture")]
        public Int16 IndexFacture { get; set; }

        [CaldelixConversion("Retour")]
        public RetourRsp Retour { get; set; }

        [CaldelixConversion("Facture")]
        public FactureRsp Facture { get; set; }

        /// <summary>
        /// Stored as the letters "O" and "N" rather than as a numeric flag, through the
        /// reverse-boolean attribute.
        /// </summary>
        [CaldelixConversion("IsFactureRapproche")]
        [CaldelixConversionReverseBoolean(TrueValue ="O",FalseValue ="N")]
        public bool IsFactureRapproche { get; set; }

        /// <summary>
        /// Carries the CaldelixTypeV3 tag "JDATL", as MontantVirement carries "JMONT"; if it is
        /// never set, it stays DateTime.MinValue.
        /// </summary>
        [CaldelixConversion("DateRapprochement",CaldelixTypeV3 ="JDATL")]
        public DateTime DateRapprochement { get; set; }

        [CaldelixConversion("IndexVirementDansRSP")]
        public Int16 IndexVirementDansRSP { get; set; }

        [CaldelixConversion("LibelleVirement1")]
        [MaxLength(32)]
        public string LibelleVirement1 { get; set; }

        [CaldelixConversion("LibelleVirement2")]
        [MaxLength(32)]
        public string LibelleVirement2 { get; set; }

        [CaldelixConversion("MontantVirement",CaldelixTypeV3 ="JMONT")]
        public decimal MontantVirement { get; set; }

        /// <summary>
        /// Has no CaldelixConversion, so it is not part of the stored header record and must be filled
        /// separately.
        /// </summary>
        public List<LigneFactureRspV3> Lignes { get; set; }
    }
}
