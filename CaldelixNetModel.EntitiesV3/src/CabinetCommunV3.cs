/*
 * Holds the settings a dental practice shares, as plain properties. Each property has a
 * CaldelixConversion field name, and the strings and the one list also have a MaxLength width.
 * There is no logic and there are no defaults, so every reference property stays null and every
 * value type stays at its default until a caller or converter fills it. CabinetDentaireV3 holds
 * one instance of it, beside its practitioners and details.
 */
using System.ComponentModel.DataAnnotations;

namespace CaldelixNetModel.EntitiesV3
{
    public class CabinetCommunV3
    {
        [MaxLength(65)]
        [CaldelixConversion("DiskDur")]
        public string DataPath { get; set; }

        [MaxLength(65)]
        [CaldelixConversion("Floppy")]
        public string SavePath { get; set; }

        [MaxLength(10)]
        [CaldelixConversion("CodeMaitre")]
        public string CodeMaitre { get; set; }

        [MaxLength(10)]
        [CaldelixConversion("CodeEntree")]
        public string CodeEntree { get; set; }

        /// <summary>
        /// NombreCabinets is a ushort, so it runs from 0 to 65535 and cannot hold a negative count.
        /// </summary>
        [CaldelixConversion("NbCabs")]
        public ushort NombreCabinets { get; set; }

        [MaxLength(30)]
        [CaldelixConversion("Adresse1")]
        public string Adresse1 { get; set; }

        [MaxLength(30)]
        [CaldelixConversion("Adresse2")]
        public string Adresse2 { get; set; }

        [MaxLength(30)]
        [CaldelixConversion("Adresse3")]
        public string Adresse3 { get; set; }

        [MaxLength(30)]
        [CaldelixConversion("Adresse4")]
        public string Adresse4 { get; set; }

        [MaxLength(5)]
        [CaldelixConversion("CodePostal")]
        public string CodePostal { get; set; }

        [MaxLength(30)]
        [CaldelixConversion("Ville")]
        public string Ville { get; set; }

        [MaxLength(6)]
        [CaldelixConversion("DateQuotePart")]
        public string DateQuotePart { get; set; }

        /// <summary>
        /// The three reimbursement rates are decimals, and no range or scale is enforced on them
        /// here.
        /// </summary>
        [CaldelixConversion("ssTauxS")]
        public decimal TauxRembSecuSoin { get; set; }

        [CaldelixConversion("ssTauxA")]
        public decimal TauxRembSecuPrAdj { get; set; }

        [CaldelixConversion("ssTauxC")]
        public decimal TauxRembSecuPrCnj { get; set; }

        /// <summary>
        /// CabinetDetails has its own CodeClient with MaxLength 20, and nothing links the two
        /// values or keeps them equal.
        /// </summary>
        [MaxLength(16)]
        [CaldelixConversion("CodeClient")]
        public string CodeClient { get; set; }

        [CaldelixConversion("FlagCentreSante")]
        public bool IsCentreSante { get; set; }

        [MaxLength(3)]
        [CaldelixConversion("CentreSanteCategorie")]
        public string CategorieCS { get; set; }

        [MaxLength(2)]
        [CaldelixConversion("CentreSanteStatutJuridique")]
        public string StatutJuridiqueCS { get; set; }

        [MaxLength(2)]
        [CaldelixConversion("CentreSanteModeFixTarif")]
        public string ModeFixationTarifCS { get; set; }

        /// <summary>
        /// Unlike the string widths, MaxLength(30) here sits on a list of single chars, one char
        /// per entry.
        /// </summary>
        [MaxLength(30)]
        [CaldelixConversion("FlagAutorisationTwain")]
        public System.Collections.Generic.List<char> ListeAutorisationTwain { get; set; }
    }
}
