/*
 * Drug record mapped field by field: each CaldelixConversion names the source field, and each
 * MaxLength bounds a string's width. Flags are single chars, and identifiers are unsigned 32-bit
 * or signed 64-bit integers. Strings longer than their bound fail DataAnnotations validation
 * wherever it is run.
 */
using Cyvelix.BorlandCompatibility.SystemRelated;
using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    public class DrugV3
    {
        /// <summary>
        /// Unsigned 32-bit, so this property cannot hold a negative number.
        /// </summary>
        [CaldelixConversion("numero")]
        public UInt32 Numero { get; set; }

        [MaxLength(50)]
        [CaldelixConversion("nom")]
        public string Nom { get; set; }

        [MaxLength(50)]
        [CaldelixConversion("famille")]
        public string Famille { get; set; }

        [MaxLength(50)]
        [CaldelixConversion("condit")]
        public string Conditionnement { get; set; }

        [MaxLength(600)]
        [CaldelixConversion("posol")]
        public string Posologie { get; set; }

        [MaxLength(150)]
        [CaldelixConversion("observ")]
        public string Observation { get; set; }

        /// <summary>
        /// Only 8 characters, much narrower than the other text fields of this record.
        /// </summary>
        [MaxLength(8)]
        [CaldelixConversion("contrInd")]
        public String ContreIndication { get; set; }

        /// <summary>
        /// A flag stored as a single char rather than a bool; when unset it is '\0'.
        /// </summary>
        [CaldelixConversion("isVidal")]
        public char IsVidal { get; set; }

        /// <summary>
        /// MaxLength is 10 here and 3 on CodeCIP13Fin; each is checked on its own.
        /// </summary>
        [MaxLength(10)]
        [CaldelixConversion("codecip")]
        public string CodeCIP { get; set; }

        [MaxLength(3)]
        [CaldelixConversion("codecip13Fin")]
        public String CodeCIP13Fin { get; set; }

        [CaldelixConversion("isFavori")]
        public char IsFavori { get; set; }

        /// <summary>
        /// The quantity is kept as text of up to 10 characters and is not parsed as a number here.
        /// </summary>
        [MaxLength(10)]
        [CaldelixConversion("quantite")]
        public string Quantite { get; set; }

        [CaldelixConversion("isvidalMerlin")]
        public char IsVidalMerlin { get; set; }

        /// <summary>
        /// 64-bit ids that default to 0 when the caller does not set them.
        /// </summary>
        [CaldelixConversion("vidalPackId")]
        public Int64 VidalPackId { get; set; }

        [CaldelixConversion("vidalClassId")]
        public Int64 VidalClassId { get; set; }

        [CaldelixConversion("isDCI")]
        public char IsDCI { get; set; }
    }
}
