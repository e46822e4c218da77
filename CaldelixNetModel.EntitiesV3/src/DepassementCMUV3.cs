/*
 * Holds CMU overrun amounts and related act data as CaldelixConversion fields. Adult and child CMU
 * amounts come first. The int fields signMNT2002, signMNT2003, signCCAM and signPROP_THERAP each
 * sit ahead of a later group: 2002 and euro amounts, care labels, CCAM code with modifier, date
 * and amount, then element type, material numbers and overrun causes. Money fields use the JMONT
 * conversion type. String and list widths come from MaxLength, so changing one changes the mapped
 * width.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace CaldelixNetModel.EntitiesV3
{
    /// <summary>
    /// The class has no constructor, so ListeNumeroMateriau and every string field stay null until
    /// they are assigned.
    /// </summary>
    public class DepassementCMUV3
    {
        [MaxLength(2)]
        [CaldelixConversion("signCMUInfo")]
        public string SignatureCMUInfo              { get; set; }

        [CaldelixConversion("mntACMU", CaldelixTypeV3 = "JMONT")]
        public decimal MontantAdulteCMU             { get; set; }

        [CaldelixConversion("mntECMU", CaldelixTypeV3 = "JMONT")]
        public decimal MontantEnfantCMU             { get; set; }

        /// <summary>
        /// NatureActe is a single char, while the other one-character fields in this class are
        /// strings with MaxLength(1).
        /// </summary>
        [CaldelixConversion("natureAct")]
        public char NatureActe                      { get; set; }

        [CaldelixConversion("signMNT2002")]
        public int SignatureMNT2002                 { get; set; }

        [CaldelixConversion("mntA", CaldelixTypeV3 = "JMONT")]
        public decimal MontantAdulteCMU2002         { get; set; }

        [CaldelixConversion("mntE", CaldelixTypeV3 = "JMONT")]
        public decimal MontantEnfantCMU2002         { get; set; }

        [CaldelixConversion("mntACMU_E", CaldelixTypeV3 = "JMONT")]
        public decimal MontantAdulteCMUEuro         { get; set; }

        [CaldelixConversion("mntECMU_E", CaldelixTypeV3 = "JMONT")]
        public decimal MontantEnfantrCMUEuro        { get; set; }

        [CaldelixConversion("signMNT2003")]
        public int SignatureMNT2003                 { get; set; }

        [MaxLength(12)]
        [CaldelixConversion("LibelSoin")]
        public string LibelleSoinHorsCMU            { get; set; }

        [MaxLength(12)]
        [CaldelixConversion("LibelSoinCMU")]
        public string LibeleSoinCMU                 { get; set; }

        [CaldelixConversion("signCCAM")]
        public int SignatureCCAM                    { get; set; }

        [MaxLength(16)]
        [CaldelixConversion("CodeCCAM")]
        public string CodeCCAM                      { get; set; }

        [MaxLength(16)]
        [CaldelixConversion("CodeModif")]
        public string CodeModification              { get; set; }

        [CaldelixConversion("DateEffet", CaldelixTypeV3 = "JDAL")]
        public System.DateTime DateEffet            { get; set; }

        [CaldelixConversion("MntActe", CaldelixTypeV3 = "JMONT")]
        public decimal MontantActeCCAM              { get; set; }

        [CaldelixConversion("signPROP_THERAP")]
        public int SignaturePROP_THERAP             { get; set; }

        [MaxLength(7)]
        [CaldelixConversion("codeTypeElement")]
        public string CodeTypeElement               { get; set; }

        [MaxLength(1)]
        [CaldelixConversion("TypeElement2Devis")]
        public string TypeElement2Devis             { get; set; }

        /// <summary>
        /// Material numbers are kept as a raw byte list of at most 32 entries, and this class does
        /// not turn them into text.
        /// </summary>
        [MaxLength(32)]
        [CaldelixConversion("numMateriau")]
        public List<byte> ListeNumeroMateriau       { get; set; }

        /// <summary>
        /// Despite the Is prefix, this field is a one-character string, not a bool.
        /// </summary>
        [MaxLength(1)]
        [CaldelixConversion("numMateriau2Devis")]
        public string IsNumeroMateriauSurDevis      { get; set; }

        [MaxLength(5)]
        [CaldelixConversion("depasACMU")]
        public string CauseDepassementAdulteCMU     { get; set; }

        [MaxLength(5)]
        [CaldelixConversion("depasECMU")]
        public string CauseDepassementEnfantCMU     { get; set; }
    }
}
