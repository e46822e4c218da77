/*
 * Holds nullable start and end dates at positions 0 and 1, then two string codes at 2 and 3. No
 * check links the dates.
 */
using System;

namespace PeltaTro.GroupeB2
{
    public class G0106_PeriodesCouverture : GroupeBase
    {
        [DataInGroupSV(0)]
        public DateTime? DateDebutCouverture { get; set; }

        [DataInGroupSV(1)]
        public DateTime? DateFinCouverture { get; set; }

        [DataInGroupSV(2)]
        public string CodeALD { get; set; }

        [DataInGroupSV(3)]
        public string CodeSituation { get; set; }
    }
}
