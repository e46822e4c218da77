/*
 * Holds the PeriodeDef list of DatePeriodeV3 entries and copies it deeply, so a copy shares no
 * period objects with its source.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    public class MaternitePeriodesSV
    {
        [MaxLength(7)]
        [CaldelixConversion("PeriodeDef")]
        public List<DatePeriodeV3> PeriodeDef { get; set; }

        public MaternitePeriodesSV DeepCopy()
        {
            MaternitePeriodesSV mpV3 = (MaternitePeriodesSV)this.MemberwiseClone();
            // A null source list becomes an empty list in the copy, not null.
            mpV3.PeriodeDef = new List<DatePeriodeV3>();
            if (this.PeriodeDef != null)
                this.PeriodeDef.ForEach(p => mpV3.PeriodeDef.Add(p.DeepCopy()));
            return mpV3;
        }
    }
}
