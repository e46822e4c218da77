/*
 * Copies the insured's regime, centre and caisse codes from a ClientCarteAdri into a
 * HealthCoverage by explicit cast.
 */
using PeltaTro.EntitiesV3;
using PeltaTro.INSi;
using System;

namespace PeltaTro.INSi
    {
    partial class HealthCoverage
        {
        /// <summary>
        /// Convertion des information de régime d'assurance maladie dans DMPINS
        /// </summary>
        public static explicit operator HealthCoverage(ClientCarteAdri p)
            {
            // This is the same guard as the beneficiary cast, so null input or a blank beneficiary
            // birth date gives null here as well.
            if (p == null || p.Client2 == null || String.IsNullOrWhiteSpace(p.Client2.BeneficiaireSV?.DateNaissanceSV))
                {
                return null;
                }

            return new HealthCoverage()
                {
                Regime = p.Client2.AssureSV.CodeRegime,
                Center = p.Client2.AssureSV.CodeCentre,
                Desk = p.Client2.AssureSV.CodeCaisse,
                };
            }
        }
    }
