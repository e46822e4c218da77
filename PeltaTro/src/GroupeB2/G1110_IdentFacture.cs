/*
 * Holds an int, a char, a nullable date and NumeroSituation at positions 0 to 3. NumeroSituation
 * is a string here, though G0002_SituationPS keeps its own as a byte.
 */
using System;

namespace PeltaTro.GroupeB2
{
    public class G1110_IdentFacture : GroupeBase
    {
        [DataInGroupSV(0)]
        public int NumeroFacture { get; set; }

        [DataInGroupSV(1)]
        public char NatureOperation { get; set; }

        [DataInGroupSV(2)]
        public DateTime? DateFacture { get; set; }

        [DataInGroupSV(3)]
        public string NumeroSituation { get; set; }
    }
}
