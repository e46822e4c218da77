/*
 * Describes a file header record for CaldelixConversion mapping. The header holds length, page
 * size, index and version bytes, a record count, a reserved string of width 6 and up to 10
 * BtrieveKey entries. Each BtrieveKey gives one key's position, length, flag word, total, type and
 * number. Its reserved bytes are kept as fields so that every position in the descriptor is
 * mapped.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace CaldelixNetModel.EntitiesV3
{
    public class BtrieveFileInfo
    {
        [CaldelixConversion("Length")]
        public short Length                 { get; set; }

        [CaldelixConversion("PageSize")]
        public short PageSize              { get; set; }

        [CaldelixConversion("NumberIndex")]
        public byte NumberIndex            { get; set; }

        [CaldelixConversion("NumberVersion")]
        public byte NumberVersion           { get; set; }

        [CaldelixConversion("NumberRecords")]
        public int NumberRecords             { get; set; }

        [CaldelixConversion("reserved1")]
        [MaxLength(6)]
        public string Reserved1             { get; set; }

        /// <summary>
        /// Keys has no initializer and this class has no constructor, so the list stays null until
        /// it is assigned.
        /// </summary>
        [CaldelixConversion("arKeys")]
        [MaxLength(10)]
        public List<BtrieveKey> Keys        { get; set; }
    }

    public class BtrieveKey
    {
        [CaldelixConversion("Position")]
        public short Position               { get; set; }

        [CaldelixConversion("Length")]
        public short Length                 { get; set; }

        [CaldelixConversion("IndexFlag")]
        public short IndexFlag              { get; set; }

        [CaldelixConversion("Total")]
        public int Total                    { get; set; }

        [CaldelixConversion("Type")]
        public byte Type                    { get; set; }

        /// <summary>
        /// Resv1 to Resv3 and Resv5 are unnamed filler bytes, and NumKey sits between Resv3 and
        /// Resv5. Keep this order, because the mapped descriptor follows the field sequence.
        /// </summary>
        [CaldelixConversion("resv1")]
        public byte Resv1                   { get; set; }

        [CaldelixConversion("resv2")]
        public byte Resv2                   { get; set; }

        [CaldelixConversion("resv3")]
        public byte Resv3                   { get; set; }

        [CaldelixConversion("NumKey")]
        public byte NumKey                  { get; set; }

        [CaldelixConversion("resv5")]
        public byte Resv5                   { get; set; }
    }
}
