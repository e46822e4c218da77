/*
 * Holds twelve values at DataInGroupSV positions 0 to 11. All are strings except the dates at 4
 * and 5, which are nullable DateTime values left null when absent. Nothing derives or validates
 * any field.
 */
using System;

namespace PeltaTro.GroupeB2
{
    public class G0109_Complementaire : GroupeBase
    {
        [DataInGroupSV(0)]
        public string NumeroAMC { get; set; }

        [DataInGroupSV(1)]
        public string NumeroEDI { get; set; }

        [DataInGroupSV(2)]
        public string NumeroAdherent { get; set; }

        [DataInGroupSV(3)]
        public string IndicateurTraitementAMC { get; set; }

        /// <summary>
        /// No check ties DateFinAMC to DateDebutAMC.
        /// </summary>
        [DataInGroupSV(4)]
        public DateTime? DateDebutAMC { get; set; }

        [DataInGroupSV(5)]
        public DateTime? DateFinAMC { get; set; }

        [DataInGroupSV(6)]
        public string CodeRoutageAMC { get; set; }

        [DataInGroupSV(7)]
        public string HoteAMC { get; set; }

        [DataInGroupSV(8)]
        public string DomaineAMC { get; set; }

        [DataInGroupSV(9)]
        public string CodeStsAMC { get; set; }

        [DataInGroupSV(10)]
        public string TypeServicesAMC { get; set; }

        [DataInGroupSV(11)]
        public string ServicesAMC { get; set; }
    }
}
