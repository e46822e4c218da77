using System;
using System.Globalization;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Données bénéficiaires
    /// </summary>
    public class G0104_Beneficiaire : GroupeBase
    {
        /// <summary>
        /// Nom usuel du bénéficaire
        /// </summary>
        [DataInGroupSV(0)]
        public string NomUsuelBeneficiaire { get; set; }
        /// <summary>
        /// Nom de famille du bénéficiaire
        /// </summary>
        [DataInGroupSV(1)]
        public string NomFamilleBeneficiaire { get; set; }
        /// <summary>
        /// Prénom du bénéficaire
        /// </summary>
        [DataInGroupSV(2)]
        public string PrenomBeneficiaire { get; set; }
        /// <summary>
        /// Adresse du bénéficaire
        /// </summary>
        [DataInGroupSV(3)]
        public string Adresse1 { get; set; }
        /// <summary>
        /// Adresse ligne 2
        /// </summary>
        [DataInGroupSV(4)]
        public string Adresse2 { get; set; }
        /// <summary>
        /// Adresse ligne 3
        /// </summary>
        [DataInGroupSV(5)]
        public string Adresse3 { get; set; }
        /// <summary>
        /// Adresse ligne 4
        /// </summary>
        [DataInGroupSV(6)]
        public string Adresse4 { get; set; }
        /// <summary>
        /// Adresse ligne 5
        /// </summary>
        [DataInGroupSV(7)]
        public string Adresse5 { get; set; }
        /// <summary>
        /// NIR sécurité sociale du bénéficiaire
        /// </summary>
        [DataInGroupSV(8)]
        public string NumeroSecu { get; set; }
        /// <summary>
        /// Clé de vérification du NIR sécurité sociale du bénéficaire
        /// </summary>
        [DataInGroupSV(9)]
        public string CleNumeroSecu { get; set; }
        /// <summary>
        /// Date certification NIR
        /// </summary>
        [DataInGroupSV(10)]
        public DateTime? DateCertificationNIR { set; get; }
        /// <summary>
        /// Date naissance format SESAM VITALE
        /// </summary>
        [DataInGroupSV(11)]
        public string DateNaissanceSV { get; set; }
        /// <summary>
        /// Rang gémellaire
        /// </summary>
        [DataInGroupSV(12)]
        public string RangGemellaire { set; get; }
        /// <summary>
        /// Qualité
        /// </summary>
        [DataInGroupSV(13)]
        public string Qualite { set; get; }
        /// <summary>
        /// Code service AMO
        /// </summary>
        [DataInGroupSV(14)]
        public string CodeServiceAMO { get; set; }
        /// <summary>
        /// Date debut service AMO
        /// </summary>
        [DataInGroupSV(15)]
        public DateTime? DateDebutServiceAMO { get; set; }
        /// <summary>
        /// Date fin service AMO
        /// </summary>
        [DataInGroupSV(16)]
        public DateTime? DateFinServiceAMO { get; set; }

        /// <summary>
        /// Birth date derived from the raw card string, read as yyyyMMdd from its first eight
        /// characters. It returns null when the raw value is null, empty or shorter than 4
        /// characters.
        /// </summary>
        public DateTime? DateNaissance
        {
            get 
            {
                // The length check only guards against very short strings; later steps read up to
                // position 8.
                if (string.IsNullOrEmpty(this.DateNaissanceSV) || this.DateNaissanceSV.Length < 4)
                    return null;
                string format = this.DateNaissanceSV;
                // A month part of "19" is not a valid calendar month, so ParseExact would throw on
                // it. Such values are rewritten to January.
                if (this.DateNaissanceSV.Substring(4, 2) == "19")
                { 
                    // Example: "19851903" becomes "19850103", keeping the year and day and forcing
                    // the month to 01.
                    format = format.Substring(0, 4) + "01" + format.Substring(6, 2);
                }
                else
                {
                    // Anything after the eighth character is dropped before parsing.
                    format = format.Substring(0, 8);
                }
                // The invariant culture keeps parsing independent of the machine locale. An
                // invalid date here throws instead of returning null.
                return DateTime.ParseExact(format, "yyyyMMdd", CultureInfo.InvariantCulture);
            }
        }
    }
}
