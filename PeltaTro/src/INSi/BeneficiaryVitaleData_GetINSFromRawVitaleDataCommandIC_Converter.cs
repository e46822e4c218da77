/*
 * Builds a BeneficiaryVitaleData from a ClientCarteAdri by explicit cast. It copies civil-status
 * fields, converts the birth date to the DMP format, and hands the NIR and health coverage to
 * their own casts on the same source object.
 */
using System.Linq;
using PeltaTro.DMP;
using PeltaTro.EntitiesV3;
using PeltaTro.Extensions;

namespace PeltaTro.INSi
    {

    partial class BeneficiaryVitaleData 
        {
        /// <summary>
        /// Convert data from cart adri to BeneficiaryVitaleData object used by INSInsi
        /// </summary>
        public static explicit operator BeneficiaryVitaleData(ClientCarteAdri p)
            {
            // If the input is null or the beneficiary birth date is blank, the cast yields null,
            // so callers must handle a null result.
            if (p==null || p.Client2 ==null || string.IsNullOrWhiteSpace( p.Client2.BeneficiaireSV?.DateNaissanceSV))
                {
                return null;
                }

            // Rank and Quality fall back to 0 when the text is not an integer: "2" gives 2, but ""
            // gives 0.
            return new BeneficiaryVitaleData()
                {
                Name = p.Client2.EtatCivilPatient.Nom,
                BirthDay = p.Client2.BeneficiaireSV?.DateNaissanceSV?.ConvertSVDayOfBirthToDMPDayOfBirth(),
                FirstName = p.Client2.EtatCivilPatient.Prenom,
                BirthName = p.Client2.BeneficiaireSV.NomUsuel,
                Rank = int.TryParse(p.Client2.BeneficiaireSV.RangGemelaire, out int rang) ? rang : 0,
                Quality = int.TryParse(p.Client2.BeneficiaireSV.CodeQualite, out var qualite) ? qualite : 0,
                Nir = (NirBeneficiaryData)p,
                HealthCoverage = (HealthCoverage)p
                };
            }

        }
    }
