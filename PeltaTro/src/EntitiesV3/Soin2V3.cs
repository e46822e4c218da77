/*
 * Stores the second block of a care record as a long list of properties, each naming its external
 * field through CaldelixConversion. Dates and money values add a CaldelixTypeV3 tag that selects
 * how they are stored. MaxLength limits strings and lists. Nested AssuranceV3 and
 * SituationParcoursDeSoinV3 values are converted through their own attributes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Care record fields stored under the Caldelix names given in CaldelixConversion; dates tagged JDATL,
    /// JDATC and amounts tagged JMONT or JCOEF use those storage types.
    /// </summary>
    public class Soin2V3
    {
        /// <summary>
        /// DateSoin and NumeroSoin appear with the same tags in Soin3V3, so both blocks of one care
        /// can be matched on these two values.
        /// </summary>
        [CaldelixConversion("Date", CaldelixTypeV3 = "JDATL")]
        public DateTime DateSoin { get; set; }

        [CaldelixConversion("numSoin")]
        public uint NumeroSoin { get; set; }

        [CaldelixConversion("Cmd")]
        public bool IsCommandeLabo { get; set; }

        [CaldelixConversion("CmdProt")]
        public int IdCommandeProthese { get; set; }

        [CaldelixConversion("Heure")]
        public short Heure { get; set; }

        [CaldelixConversion("Seance")]
        public short Seance { get; set; }

        [CaldelixConversion("dateDebut", CaldelixTypeV3 = "JDATL")]
        public DateTime DateDebutSoins { get; set; }

        /// <summary>
        /// NumeroSoinAttach and DateSoinAttach use the same types and JDATL tag as NumeroSoin and
        /// DateSoin.
        /// </summary>
        [CaldelixConversion("numSoinAttach")]
        public uint NumeroSoinAttach { get; set; }

        [CaldelixConversion("DateAttach", CaldelixTypeV3 = "JDATL")]
        public DateTime DateSoinAttach { get; set; }

        /// <summary>
        /// Stored as a short, not a bool, so it can hold values other than 0 and 1.
        /// </summary>
        [CaldelixConversion("IsDentaire")]
        public short IsDentaire { get; set; }

        [CaldelixConversion("CodeLieu")]
        public short CodeLieu { get; set; }

        /// <summary>
        /// Nested insurance record, converted with its own CaldelixConversion fields.
        /// </summary>
        [CaldelixConversion("Assurance")]
        public AssuranceV3 Assurance { get; set; }

        /// <summary>
        /// Unlike most dates in this class, DateDEP has no CaldelixTypeV3 tag and uses the
        /// attribute's default handling.
        /// </summary>
        [CaldelixConversion("Dep_Date")]
        public DateTime DateDEP { get; set; }

        /// <summary>
        /// A one-character string rather than a char, so it can also be null or empty.
        /// </summary>
        [MaxLength(1)]
        [CaldelixConversion("Dep_Code")]
        public string CodeDEP { get; set; }

        /// <summary>
        /// 16-bit flag field; each bit is read and written separately by code that uses it.
        /// </summary>
        [CaldelixConversion("BitsActe")]
        public ushort ActeFlags { get; set; }

        /// <summary>
        /// The char fields here store one-character codes directly, with no MaxLength needed.
        /// </summary>
        [CaldelixConversion("Depass")]
        public char Depassement { get; set; }

        [CaldelixConversion("CodeExo")]
        public char CodeExo { get; set; }

        /// <summary>
        /// Single byte of forcing bits.
        /// </summary>
        [CaldelixConversion("BitForcage")]
        public byte BitForcage { get; set; }

        [CaldelixConversion("TypeZ")]
        public char CodeTypeZ { get; set; }

        [CaldelixConversion("NumFSE")]
        public uint NumFSE { get; set; }

        [CaldelixConversion("bTP_AMO")]
        public bool IsTPAMO { get; set; }

        [CaldelixConversion("bTP_AMC")]
        public bool IsTPAMC { get; set; }

        [CaldelixConversion("IsEXP")]
        public char IsEXP { get; set; }

        /// <summary>
        /// Only a flag; the forced amount itself is stored in MontantManuelAMC under a different
        /// external name.
        /// </summary>
        [CaldelixConversion("MontantManuelAMC")]
        public bool IsMontantManuelAMC { get; set; }

        /// <summary>
        /// Montant d'AMC forcé
        /// </summary>
        [CaldelixConversion("MontantAMC", CaldelixTypeV3 = "JMONT")]
        public decimal MontantManuelAMC { get; set; }

        [CaldelixConversion("IsForfaitCMU")]
        public bool IsForfaitCMU { get; set; }

        [CaldelixConversion("SuiteExamPrevention")]
        public bool IsSuiteExamPrevention { get; set; }

        /// <summary>
        /// Tagged JCOEF, unlike the amount fields, which use JMONT.
        /// </summary>
        [CaldelixConversion("CoefPrincipal", CaldelixTypeV3 = "JCOEF")]
        public decimal CoefPrincipal { get; set; }

        [MaxLength(12)]
        [CaldelixConversion("LibelSoinSup")]
        public string LibelleSoinSup { get; set; }

        [CaldelixConversion("CCAM_RembExceptionnel")]
        public bool RembExceptCCAM { get; set; }

        [CaldelixConversion("NumAT")]
        public char NumAT { get; set; }

        [CaldelixConversion("HasSortieStock")]
        public bool HasSortieStock { get; set; }

        /// <summary>
        /// Up to 8 integer values.
        /// </summary>
        [MaxLength(8)]
        [CaldelixConversion("StockSpecifTab")]
        public List<int> SpecificitesActeTraca { get; set; }

        [MaxLength(16)]
        [CaldelixConversion("CodeCCAM")]
        public string CodeCCAM { get; set; }

        [MaxLength(16)]
        [CaldelixConversion("ccamCodeModif")]
        public string CodeModifCCAM { get; set; }

        /// <summary>
        /// Uses JDATC, whereas the other tagged dates in this class use JDATL, so its storage
        /// format differs from DateSoin.
        /// </summary>
        [CaldelixConversion("ccamDateEffet", CaldelixTypeV3 = "JDATC")]
        public DateTime DateEffetCCAM { get; set; }

        /// <summary>
        /// CCAM code, modifier code, effective date and amount are stored as separate fields with
        /// their own tags.
        /// </summary>
        [CaldelixConversion("ccamMntActe", CaldelixTypeV3 = "JMONT")]
        public decimal MontantActeCCAM { get; set; }

        [CaldelixConversion("ccamActivite")]
        public char CodeActiviteCCAM { get; set; }

        [CaldelixConversion("ccamPhase")]
        public char CodePhaseCCAM { get; set; }

        [CaldelixConversion("ccamExtensionDoc")]
        public char CodeExtensionDocuCCAM { get; set; }

        /// <summary>
        /// Up to 16 characters, the same limit as CodeCCAM and CodeModifCCAM.
        /// </summary>
        [MaxLength(16)]
        [CaldelixConversion("CodeModifAMC")]
        public string CodeModificateurAMC { get; set; }

        [MaxLength(30)]
        [CaldelixConversion("NumFiness")]
        public string NumFiness { get; set; }

        /// <summary>
        /// Up to 5 characters.
        /// </summary>
        [MaxLength(5)]
        [CaldelixConversion("CodeRegroupe")]
        public string CodeRegroupementCCAM { get; set; }

        /// <summary>
        /// Association number is a short, while its type and code are single chars.
        /// </summary>
        [CaldelixConversion("NumAssociation")]
        public short NumeroAssociation { get; set; }

        [CaldelixConversion("TypeAssociation")]
        public char TypeAssociation { get; set; }

        [CaldelixConversion("CodeAssociation")]
        public char CodeAssociation { get; set; }

        /// <summary>
        /// 32-bit field, wider than ActeFlags.
        /// </summary>
        [CaldelixConversion("dwBitsSchemaLacteal")]
        public uint BitSchemaLacteal { get; set; }

        /// <summary>
        /// MontantPU and the Base amounts that follow are all tagged JMONT, so they share the same
        /// storage format.
        /// </summary>
        [CaldelixConversion("Montant_PU", CaldelixTypeV3 = "JMONT")]
        public decimal MontantPU { get; set; }

        [CaldelixConversion("Montant_BaseRemb", CaldelixTypeV3 = "JMONT")]
        public decimal MontantBaseRemboursement { get; set; }

        [CaldelixConversion("Base_HorsForfait", CaldelixTypeV3 = "JMONT")]
        public decimal MontantBaseHorsForfait { get; set; }

        [CaldelixConversion("Base_Theorique", CaldelixTypeV3 = "JMONT")]
        public decimal MontantBaseTheorique { get; set; }

        [CaldelixConversion("Base_RembAMO", CaldelixTypeV3 = "JMONT")]
        public decimal MontantBaseRembAMO { get; set; }

        /// <summary>
        /// Tagged JMONT like the amounts, so it is stored in the same format.
        /// </summary>
        [CaldelixConversion("ForceTauxActe", CaldelixTypeV3 = "JMONT")]
        public decimal ForceTauxActe { get; set; }

        [CaldelixConversion("NumDRE")]
        public uint NumeroDRE { get; set; }

        [CaldelixConversion("ContexteParcours")]
        public short ContexteParcours { get; set; }

        [CaldelixConversion("IPS")]
        public char IPS { get; set; }

        [CaldelixConversion("TopMT")]
        public char FlagMedecinTraitant { get; set; }

        /// <summary>
        /// Unsigned 16-bit number.
        /// </summary>
        [CaldelixConversion("numCodeTranspo")]
        public ushort NumeroCodeTransposition { get; set; }

        [CaldelixConversion("MontantMaxCMU", CaldelixTypeV3 = "JMONT")]
        public decimal MontantMaxCMU { get; set; }

        /// <summary>
        /// The prescriber is described by a JDATL date and three strings of at most 2, 8 and 1
        /// characters.
        /// </summary>
        [CaldelixConversion("Presc_Date", CaldelixTypeV3 = "JDATL")]
        public DateTime DatePrescription { get; set; }

        [MaxLength(2)]
        [CaldelixConversion("Presc_specialite")]
        public string SpecialitePrescripteur { get; set; }

        [MaxLength(8)]
        [CaldelixConversion("Presc_numident")]
        public string NumeroIdentPrescripteur { get; set; }

        [MaxLength(1)]
        [CaldelixConversion("Presc_cleident")]
        public string CleIdentPrescripteur { get; set; }

        [CaldelixConversion("bForceNoMater")]
        public bool IsForcageFinMaternite { get; set; }

        [CaldelixConversion("ForcageAMC")]
        public bool ForcageAMC { get; set; }

        /// <summary>
        /// Replacement identifier and key use the same 8 and 1 character limits as the prescriber
        /// identifier and key.
        /// </summary>
        [MaxLength(8)]
        [CaldelixConversion("NoIdentRemp")]
        public string NumeroIdentRemplacant { get; set; }

        [MaxLength(1)]
        [CaldelixConversion("CleRemp")]
        public string CleIdentRemplacant { get; set; }

        /// <summary>
        /// Stored as a short, not a bool.
        /// </summary>
        [CaldelixConversion("CadreRembImp")]
        public short PrintCadreRemboursement { get; set; }

        /// <summary>
        /// Nested value converted through its own tagged fields.
        /// </summary>
        [CaldelixConversion("SitParcoursSoin")]
        public SituationParcoursDeSoinV3 SituationParcoursSoin { get; set; }
    }
}
