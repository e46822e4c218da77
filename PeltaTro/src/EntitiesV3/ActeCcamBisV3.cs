using Cyvelix.BorlandCompatibility.SystemRelated;
using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Billing code record for the practice database. CaldelixConversion names the field in the source
    /// record, and MaxLength bounds each string to its field width.
    /// </summary>
    public class ActeCcamBisV3
    {
        [MaxLength(7)]
        [CaldelixConversion("CodeCCAM")]
        public string CodeCCAM { get; set; }

        /// <summary>
        /// Single character field.
        /// </summary>
        [CaldelixConversion("Activite")]
        public char Activite { get; set; }

        //si CodeRegroupement = '' alors activité > 0 sinon activité = 0
        [MaxLength(3)]
        [CaldelixConversion("CodeRegroup")]
        public string CodeRegroupement { get; set; }

        //Prix de la consultation payé par le patient 
        [CaldelixConversion("PU")]
        public Decimal PrixUnitaire { get; set; }

        /// <summary>
        /// Raw integer code.
        /// </summary>
        [CaldelixConversion("Exoneration")]
        public Int32 Exoneration { get; set; }

        /// <summary>
        /// Taux is held as a decimal so no precision is lost in conversion.
        /// </summary>
        [CaldelixConversion("Taux")]
        public decimal Taux { get; set; }

        /// <summary>
        /// DateDebut and DateFin bound the validity period of the record.
        /// </summary>
        [CaldelixConversion("DateDeb")]
        public DateTime DateDebut { get; set; }

        [CaldelixConversion("DateFin")]
        public DateTime DateFin { get; set; }

        //Chaine de caractere contenant un affichage par défaut : CCAM + CP + Regroupement + Libelle 
        [MaxLength(512)]
        [CaldelixConversion("Libelle")]
        public string Libelle { get; set; }
    }
}
