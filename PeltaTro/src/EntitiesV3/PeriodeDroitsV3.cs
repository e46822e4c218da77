/*
 * Holds a patient's rights periods: counts plus three lists of AMO, AMC and coverage periods, each
 * tagged with a CaldelixConversion key and bounded by MaxLength. DeepCopy builds an independent
 * copy whose lists are fresh and filled with each element's own DeepCopy result.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;



namespace PeltaTro.EntitiesV3
{
    public class PeriodeDroitsV3
    {
        /// <summary>
        /// These counts are stored separately from the lists below, and nothing in this class keeps
        /// them equal to the list sizes.
        /// </summary>
        [CaldelixConversion("NbAmoDroits")]
        public short NbAmoDroits { get; set; }
        [CaldelixConversion("NbAmcDroits")]
        public short NbAmcDroits { get; set; }
        [CaldelixConversion("NbCodeCouverture")]
        public short NbCodeCouverture { get; set; }

        /// <summary>
        /// MaxLength caps AMO and AMC at 3 entries each and coverage at 5. The class does not
        /// enforce these caps when items are added.
        /// </summary>
        [MaxLength(3)]
        [CaldelixConversion("sAMO")]
        public List<DatePeriodeV3> ListePeriodeDroitsAMO { get; set; }
        [MaxLength(3)]
        [CaldelixConversion("sAMC")]
        public List<DatePeriodeV3> ListePeriodeDroitsAMC { get; set; }
        [MaxLength(5)]
        [CaldelixConversion("sCouv")]
        public List<CouverturePeriodeV3> ListePeriodeDroitsCouv { get; set; }

        public PeriodeDroitsV3 DeepCopy()
        {
            // MemberwiseClone copies the three counts. The fresh lists then replace the shared
            // references, so adding to or removing from the copy's lists leaves the original
            // untouched.
            PeriodeDroitsV3 perDV3 = (PeriodeDroitsV3)this.MemberwiseClone();
            perDV3.ListePeriodeDroitsAMO = new List<DatePeriodeV3>();
            perDV3.ListePeriodeDroitsAMC = new List<DatePeriodeV3>();
            perDV3.ListePeriodeDroitsCouv = new List<CouverturePeriodeV3>();

            // A null source list becomes an empty list in the copy, not null, so code comparing
            // the two objects should not rely on null surviving a copy. A null element inside a
            // list would throw at l.DeepCopy().
            if (this.ListePeriodeDroitsAMO != null)
            {
                this.ListePeriodeDroitsAMO.ForEach(l =>
                {
                    perDV3.ListePeriodeDroitsAMO.Add(l.DeepCopy());
                });
            }
            if (this.ListePeriodeDroitsAMC != null)
            {
                this.ListePeriodeDroitsAMC.ForEach(l =>
                {
                    perDV3.ListePeriodeDroitsAMC.Add(l.DeepCopy());
                });
            }
            if (this.ListePeriodeDroitsCouv != null)
            {
                this.ListePeriodeDroitsCouv.ForEach(l =>
                {
                    perDV3.ListePeriodeDroitsCouv.Add(l.DeepCopy());
                });
            }

            return perDV3;
        }
    }
}
