/*
 * Holds a nullable start and end date at positions 0 and 1, each null until set.
 */
using System;

namespace PeltaTro.GroupeB2
{
    public class G0105_PeriodesAMO : GroupeBase
    {
        [DataInGroupSV(0)]
        public DateTime? DateDebutDroitsAMO { get; set; }

        [DataInGroupSV(1)]
        public DateTime? DateFinDroitsAMO { get; set; }
    }
}
