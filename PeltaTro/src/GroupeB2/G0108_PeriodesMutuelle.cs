/*
 * Holds DateDebutDroitsMutuelle and DateFinDroitsMutuelle at positions 0 and 1, each null until
 * set.
 */
using System;

namespace PeltaTro.GroupeB2
{
    public class G0108_PeriodesMutuelle : GroupeBase
    {
        [DataInGroupSV(0)]
        public DateTime? DateDebutDroitsMutuelle { get; set; }

        [DataInGroupSV(1)]
        public DateTime? DateFinDroitsMutuelle { get; set; }
    }
}
