/*
 * Describes one top-up insurer entry as flat properties with no behaviour. A new instance
 * therefore has null strings, zero numbers and '\0' chars.
 */
using System.ComponentModel.DataAnnotations;
namespace CaldelixNetModel.EntitiesV3
{
    /// <summary>
    /// Top-up insurer entry. Each CaldelixConversion names the matching legacy record field, and
    /// MaxLength gives its width.
    /// </summary>
    public class MutuelleDefV3
    {
        [MaxLength(16)]
        [CaldelixConversion("Mut_Ident")]
        public string IdentificationMutuelle { get; set; }

        [MaxLength(16)]
        [CaldelixConversion("AMC_Ident")]
        public string IdentifiactionAMC { get; set; }

        [MaxLength(30)]
        [CaldelixConversion("Mut_Garantie")]
        public string Garanties { get; set; }

        [CaldelixConversion("Mut_Type")]
        public short TypeMutuelle { get; set; }

        /// <summary>
        /// OuvreDroit is a string limited to one character, while OrigineMutuelle and RUF1 below
        /// are char properties. An unset value is therefore null here but '\0' there.
        /// </summary>
        [MaxLength(1)]
        [CaldelixConversion("Mut_OuvreDroit")]
        public string OuvreDroit { get; set; }

        [CaldelixConversion("FromCarte")]
        public char OrigineMutuelle { get; set; }

        [CaldelixConversion("RUF1")]
        public char RUF1 { get; set; }

    }

}
