/*
 * Holds seventeen values at positions 0 to 16 and derives DateNaissance from DateNaissanceSV at
 * position 11. DateNaissance has no position and is recomputed on each read.
 */
using System;
using System.Globalization;

namespace PeltaTro.GroupeB2
{
    public class G0104_Beneficiaire : GroupeBase
    {
        [DataInGroupSV(0)]
        public string NomUsuelBeneficiaire { get; set; }

        [DataInGroupSV(1)]
        public string NomFamilleBeneficiaire { get; set; }

        [DataInGroupSV(2)]
        public string PrenomBeneficiaire { get; set; }

        [DataInGroupSV(3)]
        public string Adresse1 { get; set; }

        [DataInGroupSV(4)]
        public string Adresse2 { get; set; }

        [DataInGroupSV(5)]
        public string Adresse3 { get; set; }

        [DataInGroupSV(6)]
        public string Adresse4 { get; set; }

        [DataInGroupSV(7)]
        public string Adresse5 { get; set; }

        [DataInGroupSV(8)]
        public string NumeroSecu { get; set; }

        [DataInGroupSV(9)]
        public string CleNumeroSecu { get; set; }

        [DataInGroupSV(10)]
        public DateTime? DateCertificationNIR { get; set; }

        [DataInGroupSV(11)]
        public string DateNaissanceSV { get; set; }

        [DataInGroupSV(12)]
        public string RangGemellaire { get; set; }

        [DataInGroupSV(13)]
        public string Qualite { get; set; }

        [DataInGroupSV(14)]
        public string CodeServiceAMO { get; set; }

        [DataInGroupSV(15)]
        public DateTime? DateDebutServiceAMO { get; set; }

        [DataInGroupSV(16)]
        public DateTime? DateFinServiceAMO { get; set; }

        public DateTime? DateNaissance
        {
            get
            {
                // Null, empty or shorter-than-four input gives null. Past this check the code
                // reads up to position 7, so it expects eight characters in yyyyMMdd order.
                if (string.IsNullOrEmpty(DateNaissanceSV) || DateNaissanceSV.Length < 4)
                    return null;

                string parserDate = DateNaissanceSV;
                // When the month characters are "19", the month becomes "01" and the day is kept,
                // so yyyy19dd parses as yyyy01dd. Characters after the eighth are ignored.
                if (DateNaissanceSV.Substring(4, 2) == "19")
                    parserDate = parserDate.Substring(0, 4) + "01" + parserDate.Substring(6, 2);
                else
                    parserDate = parserDate.Substring(0, 8);

                // ParseExact throws FormatException for an invalid date, for example day 00.
                return DateTime.ParseExact(parserDate, "yyyyMMdd", CultureInfo.InvariantCulture);
            }
        }
    }
}
