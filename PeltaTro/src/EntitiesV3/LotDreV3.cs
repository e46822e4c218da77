/*
 * Describes a lot record whose properties map to storage fields by their CaldelixConversion name,
 * which often differs from the property name, as IndexFichier is stored as "IndexFic". It has the
 * same fields as LotV3, plus CodeRoutage, two address lines and NumeroOrganisme, and it allows 128
 * characters for LotRegroupement where LotV3 allows 40. Dates carry the "JDATL" CaldelixTypeV3
 * tag, and each string is capped by its MaxLength.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    public class LotDreV3
    {
        [CaldelixConversion("IndexLot")]
        public UInt32 IndexLot { get; set; }

        [CaldelixConversion("Cabinet")]
        public Int16 Cabinet { get; set; }

        /// <summary>
        /// The storage name comes from the attribute, not from the property name IndexFichier.
        /// </summary>
        [CaldelixConversion("IndexFic")]
        public UInt32 IndexFichier { get; set; }

        /// <summary>
        /// This is one of four DateTime fields tagged JDATL, with DateRetour, DateARL and
        /// DateEmission; any of them left unset stays DateTime.MinValue.
        /// </summary>
        [CaldelixConversion("Date", CaldelixTypeV3 = "JDATL")]
        public DateTime Date { get; set; }
                 
        [CaldelixConversion("NumLOT")]
        public Int16 NumeroLOT { get; set; }
                 
        [CaldelixConversion("Etat")]
        public Int16 EtatLot { get; set; }
                 
        /// <summary>
        /// LongueurLot is an unsigned 32-bit value stored as lgLOT, like the IndexLot and IndexFic
        /// indexes.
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
                 
        /// <summary>
        /// IsSesame and NoEnvoi are plain Boolean fields with no reverse-boolean letter mapping,
        /// unlike IsFactureRapproche in HeaderFactureRspV3.
        /// </summary>
        [CaldelixConversion("IsSesame")]
        public Boolean IsSesame { get; set; }
                 
        /// <summary>
        /// Unlike the header's MontantVirement, this decimal carries no CaldelixTypeV3 tag.
        /// </summary>
        [CaldelixConversion("Montant")]
        public Decimal Montant { get; set; }
                 
        [CaldelixConversion("NbEmission")]
        public Int16 NombreEmission { get; set; }
                 
        /// <summary>
        /// This is a single Char, not a string, so an unset value is '\0', and the same holds for
        /// bEmis.
        /// </summary>
        [CaldelixConversion("Remise")]
        public Char Remise { get; set; }
                 
        [CaldelixConversion("CodeRejet")]
        public Int16 CodeRejet { get; set; }
                 
        /// <summary>
        /// CodeRoutage, Adresse1, Adresse2 and NumeroOrganisme exist only in this class, not in
        /// LotV3.
        /// </summary>
        [CaldelixConversion("CodeRoutage")]
        [MaxLength(3)]
        public String CodeRoutage { get; set; }
                 
        /// <summary>
        /// Capped at 128 characters, against 40 for the same LotRegroupe storage name in LotV3.
        /// </summary>
        [CaldelixConversion("LotRegroupe")]
        [MaxLength(128)]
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
                 
        [CaldelixConversion("NoEnvoi")]
        public Boolean NoEnvoi { get; set; }

        [CaldelixConversion("DateEmis", CaldelixTypeV3 = "JDATL")]
        public DateTime DateEmission { get; set; }
                 
        [CaldelixConversion("SujetFSE")]
        [MaxLength(9)]
        public String SujetFSE { get; set; }
                 
        [CaldelixConversion("Addr1")]
        [MaxLength(21)]
        public String Adresse1 { get; set; }
                 
        [CaldelixConversion("Addr2")]
        [MaxLength(21)]
        public String Adresse2 { get; set; }
        
        [CaldelixConversion("NumOrganisme")]
        [MaxLength(11)]
        public String NumeroOrganisme { get; set; }
        
        /// <summary>
        /// A second UInt32 file index kept beside IndexFichier under the name OldIndexFic.
        /// </summary>
        [CaldelixConversion("OldIndexFic")]
        public UInt32 OldIndexFic { get; set; }

        /// <summary>
        /// ZoneLOT is limited to one character, like Syntaxe and TypeEmetteurLot.
        /// </summary>
        [CaldelixConversion("ZoneLOT")]
        [MaxLength(1)]
        public String ZoneLOT { get; set; }
    }
}
