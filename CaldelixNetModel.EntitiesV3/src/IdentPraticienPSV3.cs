/*
 * Extends IdentPraticienV3 with four more fields. PratW2V3 uses this type for both its
 * practitioner identity and its replacement identity, while SituationPdsV3 keeps the plain base
 * type.
 */
using System.ComponentModel.DataAnnotations;

namespace CaldelixNetModel.EntitiesV3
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
