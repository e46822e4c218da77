/*
 * Extends the IdentPraticienV3 identity with card details, each mapped by its CaldelixConversion
 * name to a legacy record field; MaxLength bounds each string, and CarteLue is held as a short.
 */
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    public class IdentPraticienPSV3 : IdentPraticienV3
    {
        [MaxLength(30)]
        [CaldelixConversion("TypeCarte")]
        public string TypeCarte { get; set; }
        [MaxLength(30)]
        [CaldelixConversion("TypeIdent")]
        public string TypeIdentification { get; set; }
        [CaldelixConversion("CarteLue")]
        public short CarteLue { get; set; }
        [MaxLength(27)]
        [CaldelixConversion("CodePorteur")]
        public string CodePorteur { get; set; }
    }

}
