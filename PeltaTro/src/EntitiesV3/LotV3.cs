/*
 * Describes a lot record whose properties bind to storage fields by their CaldelixConversion name,
 * using short storage names such as "NumLOT" and "EmetLot" for NumeroLOT and EmetteurLot. It is
 * the narrower variant of LotDreV3, with the same names and types but without CodeRoutage, the
 * address lines and NumeroOrganisme, and with LotRegroupement capped at 40 characters instead of
 * 128. Strings are length-capped by MaxLength, and dates carry the "JDATL" tag.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    public class LotV3
    {
        [CaldelixConversion("IndexLot")]
        public UInt32 IndexLot { get; set; }

        [CaldelixConversion("Cabinet")]
        public Int16 Cabinet { get; set; }

        [CaldelixConversion("IndexFic")]
        public UInt32 IndexFichier { get; set; }

        /// <summary>
        /// Any of the DateTime fields here (Date, DateRetour, DateARL and DateEmission) holds
        /// DateTime.MinValue if it is never set.
        /// </summary>
        [CaldelixConversion("Date", CaldelixTypeV3 = "JDATL")]
        public DateTime Date { get; set; }

        [CaldelixConversion("NumLOT")]
        public Int16 NumeroLOT { get; set; }

        [CaldelixConversion("Etat")]
        public Int16 EtatLot { get; set; }

        /// <summary>
        /// LongueurLot is unsigned 32-bit like IndexLot and IndexFichier, while counts such as
        /// NombreEmission and NombreFSE are Int16.
        /// </summary>
        [CaldelixConversion("lgLOT")]
        public UInt32 LongueurLot { get; set; }

        [CaldelixConversion("Version")]
        [MaxLength(4)]
        public String Version { get; set; }

        [CaldelixConversion("Syntaxe")]
        [MaxLength(1)]
        public String Syntaxe { get; set; }

        [CaldelixConversion("TypeEmetLot")]
        [MaxLength(1)]
        public String TypeEmetteurLot { get; set; }

        [CaldelixConversion("EmetLot")]
        [MaxLength(35)]
        public String EmetteurLot { get; set; }

        [CaldelixConversion("DestLot")]
        [MaxLength(35)]
        public String DestinataireLot { get; set; }

        [CaldelixConversion("RefLot")]
        [MaxLength(14)]
        public String ReferenceLot { get; set; }

        [CaldelixConversion("FicRegroupe")]
        [MaxLength(40)]
        public String FichierRegroupement { get; set; }

        [CaldelixConversion("IdentDest")]
        [MaxLength(5)]
        public String IdentiteDestinataire { get; set; }

        [CaldelixConversion("IsSesame")]
        public Boolean IsSesame { get; set; }

        /// <summary>
        /// Montant is a decimal without a CaldelixTypeV3 tag.
        /// </summary>
        [CaldelixConversion("Montant")]
        public Decimal Montant { get; set; }

        [CaldelixConversion("NbEmission")]
        public Int16 NombreEmission { get; set; }

        /// <summary>
        /// Remise and bEmis are single Char values, '\0' until set.
        /// </summary>
        [CaldelixConversion("Remise")]
        public Char Remise { get; set; }

        [CaldelixConversion("CodeRejet")]
        public Int16 CodeRejet { get; set; }

        /// <summary>
        /// Kept at 40 characters, where LotDreV3 gives the same LotRegroupe field 128.
        /// </summary>
        [CaldelixConversion("LotRegroupe")]
        [MaxLength(40)]
        public String LotRegroupement { get; set; }

        [CaldelixConversion("DateRetour", CaldelixTypeV3 = "JDATL")]
        public DateTime DateRetour { get; set; }

        [CaldelixConversion("TypeRetour")]
        public Int16 TypeRetour { get; set; }

        [CaldelixConversion("ARLCodeTrt")]
        [MaxLength(11)]
        public String ARLCodeTraitement { get; set; }

        [CaldelixConversion("bEmis")] 
        public Char bEmis { get; set; }

        [CaldelixConversion("TypeFlux")]
        [MaxLength(2)]
        public String TypeFlux { get; set; }

        [CaldelixConversion("NomFichier")]
        [MaxLength(12)]
        public String NomFichier { get; set; }

        [CaldelixConversion("IdentSite")]
        [MaxLength(5)]
        public String IdentiteSite { get; set; }

        [CaldelixConversion("DateARL", CaldelixTypeV3 = "JDATL")]
        public DateTime DateARL { get; set; }

        [CaldelixConversion("TypeARL")]
        public Int16 TypeARL { get; set; }

        [CaldelixConversion("NbFSE")]
        public Int16 NombreFSE { get; set; }

        /// <summary>
        /// NoEnvoi, like IsSesame, is a plain Boolean with no letter mapping.
        /// </summary>
        [CaldelixConversion("NoEnvoi")]
        public Boolean NoEnvoi { get; set; }

        [CaldelixConversion("DateEmis", CaldelixTypeV3 = "JDATL")]
        public DateTime DateEmission { get; set; }

        [CaldelixConversion("SujetFSE")]
        [MaxLength(9)]
        public String SujetFSE { get; set; }

        /// <summary>
        /// A second UInt32 file index stored as OldIndexFic alongside IndexFic.
        /// </summary>
        [CaldelixConversion("OldIndexFic")]
        public UInt32 OldIndexFic { get; set; }

        /// <summary>
        /// A one-character field, and the last property in the class.
        /// </summary>
        [CaldelixConversion("ZoneLOT")]
        [MaxLength(1)]
        public String ZoneLOT { get; set; }
    }
}
