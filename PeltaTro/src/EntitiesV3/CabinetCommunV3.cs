/*
 * Holds the practice-wide settings as plain auto-properties with no logic: paths, access codes,
 * the number of practices, a postal address, three reimbursement rates, a health-centre flag with
 * three coded attributes, and a list of characters. The attributes, not the property names, tie
 * each value to a stored field. Changing an attribute argument changes the mapping or the allowed
 * width, while renaming a property does not.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Shared settings of the practice, one record for all practices; each property maps to the
    /// stored field named in its CaldelixConversion attribute, and MaxLength gives the stored field's
    /// width.
    /// </summary>
    public class CabinetCommunV3
    {
        /// <summary>
        /// Both paths are capped at 65 characters, so a longer path does not fit the stored field.
        /// </summary>
        [MaxLength(65)]
        [CaldelixConversion("DiskDur")]
        public string DataPath
        {
            get;

            set;
        }

        [MaxLength(65)]
        [CaldelixConversion("Floppy")]
        public string SavePath
        {
            get;
            set;
        }

        [MaxLength(10)]
        [CaldelixConversion("CodeMaitre")]
        public string CodeMaitre
        {
            get; set;
        }

        [MaxLength(10)]
        [CaldelixConversion("CodeEntree")]
        public string CodeEntree
        {
            get; set;
        }

        /// <summary>
        /// Stored as an unsigned 16-bit count, so it ranges from 0 to 65535 and cannot be negative.
        /// </summary>
        [CaldelixConversion("NbCabs")]
        public ushort NombreCabinets
        {
            get; set;
        }

        [MaxLength(30)]
        [CaldelixConversion("Adresse1")]
        public string Adresse1
        {
            get; set;
        }

        [MaxLength(30)]
        [CaldelixConversion("Adresse2")]
        public string Adresse2
        {
            get; set;
        }

        [MaxLength(30)]
        [CaldelixConversion("Adresse3")]
        public string Adresse3
        {
            get; set;
        }

        [MaxLength(30)]
        [CaldelixConversion("Adresse4")]
        public string Adresse4
        {
            get; set;
        }

        [MaxLength(5)]
        [CaldelixConversion("CodePostal")]
        public string CodePostal
        {
            get; set;
        }

        [MaxLength(30)]
        [CaldelixConversion("Ville")]
        public string Ville
        {
            get; set;
        }

        /// <summary>
        /// Kept as text of at most six characters rather than as DateTime, so no date conversion or
        /// check happens on this property.
        /// </summary>
        [MaxLength(6)]
        [CaldelixConversion("DateQuotePart")]
        public string DateQuotePart
        {
            get; set;
        }

        /// <summary>
        /// The three rates are decimal values with no range check here, and each defaults to 0 when
        /// not set.
        /// </summary>
        [CaldelixConversion("ssTauxS")]
        public decimal TauxRembSecuSoin { get; set; }

        [CaldelixConversion("ssTauxA")]
        public decimal TauxRembSecuPrAdj { get; set; }

        [CaldelixConversion("ssTauxC")]
        public decimal TauxRembSecuPrCnj { get; set; }

        [MaxLength(16)]
        [CaldelixConversion("CodeClient")]
        public string CodeClient
        {
            get;set;
        }

        /// <summary>
        /// The three coded fields that follow (3, 2 and 2 characters) are separate properties, and
        /// nothing in this class ties their values to this flag.
        /// </summary>
        [CaldelixConversion("FlagCentreSante")]
        public bool IsCentreSante
        {
            get;set;
        }

        [MaxLength(3)]
        [CaldelixConversion("CentreSanteCategorie")]
        public string CategorieCS
        {
            get; set;
        }

        [MaxLength(2)]
        [CaldelixConversion("CentreSanteStatutJuridique")]
        public string StatutJuridiqueCS
        {
            get;
            set;
        }

        [MaxLength(2)]
        [CaldelixConversion("CentreSanteModeFixTarif")]
        public string ModeFixationTarifCS
        {
            get; set;
        }

        /// <summary>
        /// MaxLength here bounds a list of characters instead of a string, so at most 30 entries
        /// fit the stored field. The class never creates the list, so it stays null until assigned.
        /// </summary>
        [MaxLength(30)]
        [CaldelixConversion("FlagAutorisationTwain")]
        public List<char> ListeAutorisationTwain
        {
            get; set;
        }
    }
}
