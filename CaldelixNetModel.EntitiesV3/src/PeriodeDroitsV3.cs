/*
 * Holds rights periods as lists of AMO and AMC date entries, with MaxLength 3 each, and a list of
 * coverage entries, with MaxLength 5.
 */
using System.ComponentModel.DataAnnotations;

namespace CaldelixNetModel.EntitiesV3
{
    public class PeriodeDroitsV3
    {
        /// <summary>
        /// The three counts are stored apart from the lists, so nothing here keeps NbAmoDroits,
        /// NbAmcDroits or NbCodeCouverture equal to any list's Count.
        /// </summary>
        [CaldelixConversion("NbAmoDroits")]
        public short NbAmoDroits { get; set; }

        [CaldelixConversion("NbAmcDroits")]
        public short NbAmcDroits { get; set; }

        [CaldelixConversion("NbCodeCouverture")]
        public short NbCodeCouverture { get; set; }

        [MaxLength(3)]
        [CaldelixConversion("sAMO")]
        public System.Collections.Generic.List<DatePeriodeV3> ListePeriodeDroitsAMO { get; set; }

        [MaxLength(3)]
        [CaldelixConversion("sAMC")]
        public System.Collections.Generic.List<DatePeriodeV3> ListePeriodeDroitsAMC { get; set; }

        [MaxLength(5)]
        [CaldelixConversion("sCouv")]
        public System.Collections.Generic.List<CouverturePeriodeV3> ListePeriodeDroitsCouv { get; set; }
    }
}
