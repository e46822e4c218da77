/*
 * Holds fourteen values at DataInGroupSV positions 0 to 13. All are strings except
 * DateFinValiditeCarte, a nullable DateTime, so an absent date stays null rather than taking
 * DateTime.MinValue.
 */
using System;

namespace PeltaTro.GroupeB2
{
    public class G0101_Assure : GroupeBase
    {
        [DataInGroupSV(0)]
        public string TypeCarte { get; set; }

        [DataInGroupSV(1)]
        public string NumeroSerieCarte { get; set; }

        [DataInGroupSV(2)]
        public DateTime? DateFinValiditeCarte { get; set; }

        [DataInGroupSV(3)]
        public string DonneesAdminRUF1 { get; set; }

        [DataInGroupSV(4)]
        public string DonneesAdminRUF2 { get; set; }

        [DataInGroupSV(5)]
        public string DonneesAdminRUF3 { get; set; }

        [DataInGroupSV(6)]
        public string TypeIdPorteurCarte { get; set; }

        /// <summary>
        /// NumeroSecu and CleNumeroSecu are kept as separate strings at positions 7 and 8. Nothing
        /// here combines them or checks one against the other.
        /// </summary>
        [DataInGroupSV(7)]
        public string NumeroSecu { get; set; }

        [DataInGroupSV(8)]
        public string CleNumeroSecu { get; set; }

        [DataInGroupSV(9)]
        public string CodeRegime { get; set; }

        [DataInGroupSV(10)]
        public string CodeCaisse { get; set; }

        [DataInGroupSV(11)]
        public string CodeCentre { get; set; }

        [DataInGroupSV(12)]
        public string CodeGestion { get; set; }

        [DataInGroupSV(13)]
        public string DonneesRUFFamille { get; set; }
    }
}
