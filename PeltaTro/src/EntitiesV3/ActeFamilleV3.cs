/*
 * Describes one family of acts in a cabinet as a plain property bag: each property is paired
 * through CaldelixConversion with a short field name, and the two strings carry MaxLength limits.
 */
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    public class ActeFamilleV3
    {
        /// <summary>
        /// NumeroCabinet and NumeroFamille are bytes, so they cannot hold values above 255.
        /// </summary>
        [CaldelixConversion("cabinet")]
        public byte NumeroCabinet { get; set; }

        [CaldelixConversion("numero")]
        public byte NumeroFamille { get; set; }

        [MaxLength(20)]
        [CaldelixConversion("famille")]
        public string NomFamille { get; set; }

        [CaldelixConversion("NumIcon")]
        public ushort NumIcon { get; set; }

        [CaldelixConversion("position")]
        public ushort Position { get; set; }

        [CaldelixConversion("suivant")]
        public ushort Suivant { get; set; }

        [CaldelixConversion("precedent")]
        public ushort Precedent { get; set; }

        [MaxLength(32)]
        [CaldelixConversion("reserve")]
        public string Reserve { get; set; }
    }
}
