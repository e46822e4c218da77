/*
 * Holds a string code and a start and end date at positions 0 to 2. Both dates are nullable, and
 * nothing checks that the start precedes the end.
 */
using System;

namespace PeltaTro.GroupeB2
{
    public class G0102_ServiceAMO : GroupeBase
    {
        [DataInGroupSV(0)]
        public string CodeServiceAMOFamille { get; set; }

        [DataInGroupSV(1)]
        public DateTime? DateDebutServiceAMOFamille { get; set; }

        [DataInGroupSV(2)]
        public DateTime? DateFinServiceAMOFamille { get; set; }
    }
}
