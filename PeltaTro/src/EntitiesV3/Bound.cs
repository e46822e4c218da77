using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Display column bounds: X is the left position and Width the extent, both read from fields
    /// "x" and "cx".
    /// </summary>
    public class Bound
    {
        /// <summary>
        /// Property names differ from field names here; the CaldelixConversion names must match the
        /// record file.
        /// </summary>
        [CaldelixConversion("Def")]
        public ushort Kind { get; set; }
        [MaxLength(60)]
        [CaldelixConversion("Desc")]
        public string Description { get; set; }

        [MaxLength(40)]
        [CaldelixConversion("Titre")]
        public string Title { get; set; }
        [CaldelixConversion("x")]

        public short X { get; set; }
        [CaldelixConversion("cx")]
        public short Width { get; set; }
        [CaldelixConversion("Style")]
        public short Style { get; set; }

        [MaxLength(20)]
        [CaldelixConversion("reserv")]
        public string Spare { get; set; }
    }
}
