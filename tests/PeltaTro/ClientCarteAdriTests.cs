/*
 * Tests of the ClientCarteAdri extensions that copy the rights read from a card onto a patient and
 * pick the current situation. ReadCard builds a card with one AMO period and one coverage period
 * spanning a full year, plus a service code and an accident code. The tests check that the copied
 * rights answer the rights queries against the patient's reference date. They also check that
 * those rights stay unchanged when the card is edited later.
 */
using System;
using System.Collections.Generic;
using PeltaTro.EntitiesV3;
using PeltaTro.Extensions;
using Xunit;

namespace Tests.PeltaTro
{
    public class ClientCarteAdriTests
    {
        private static readonly DateTime Debut = new DateTime(2026, 1, 1);
        private static readonly DateTime Fin = new DateTime(2026, 12, 31);

        /// <summary>
        /// Built anew on each call, so a test that edits its card leaves the others untouched.
        /// </summary>
        private static ClientCarteAdri ReadCard() => new ClientCarteAdri
        {
            Client = new ClientV3 { NumeroSS = "1850575123456" },
            Client2 = new Client2FixeV3 { AssureSV = new AssureV3(), BeneficiaireSV = new BeneficiaireV3() },
            PeriodeDroits = new PeriodeDroitsV3
            {
                NbAmoDroits = 1,
                ListePeriodeDroitsAMO = new List<DatePeriodeV3> { new DatePeriodeV3 { DateDebut = Debut, DateFin = Fin } },
                NbCodeCouverture = 1,
                ListePeriodeDroitsCouv = new List<CouverturePeriodeV3> { new CouverturePeriodeV3 { DateDebut = Debut, DateFin = Fin, CodeSituation = "0002" } },
            },
            CarteVitale = new VitalePatientV3
            {
                Beneficiaire = new GroupeVitale104 { CodeServiceAMO = "10", DebutServiceAMO = "202601010000" },
                AT = new GroupeVitale103 { CodeAT = "1" },
            },
        };

        [Fact]
        public void CopyDroitsAMO_GivesThePatientTheCardRights_AsIndependentCopies()
        {
            var card = ReadCard();
            var patient = new ClientCarteAdri { Client2 = new Client2FixeV3 { DateADRReference = new DateTime(2026, 6, 15, 10, 30, 0) } };

            // The patient's reference date lies inside both periods, so the rights queries below
            // answer true.
            patient.CopyDroitsAMO(card);

            Assert.Equal("1850575123456", patient.Client.NumeroSS);
            Assert.True(patient.IsDroitsAMO());
            Assert.True(patient.IsALD());
            Assert.False(patient.IsFSV());
            Assert.Equal("10", patient.CarteVitale.Beneficiaire.CodeServiceAMO);
            Assert.Equal("1", patient.CarteVitale.AT.CodeAT);

            // Later edits of the card reach neither the periods nor the groups copied.
            card.PeriodeDroits.ListePeriodeDroitsAMO[0].DateFin = new DateTime(2026, 2, 1);
            card.CarteVitale.AT.CodeAT = "2";
            Assert.True(patient.IsDroitsAMO());
            Assert.Equal("1", patient.CarteVitale.AT.CodeAT);

            // Outside the periods, on a later reference date, the patient has no rights.
            patient.Client2.DateADRReference = new DateTime(2027, 1, 1);
            Assert.False(patient.IsDroitsAMO());
            Assert.False(patient.IsALD());
        }

        [Fact]
        public void CopyDroitsAMO_CopiesTheCardCodesBeyondFive_ToAPatientWithoutCard()
        {
            var card = ReadCard();
            // More than five coverage codes: the test expects them to come from
            // CarteVitale.PeriodeCouv, and a patient with no CarteVitale to receive one.
            card.PeriodeDroits.NbCodeCouverture = 6;
            card.CarteVitale.PeriodeCouv = new List<GroupeVitale106> { new GroupeVitale106 { CodeSituation = "0100" } };
            var patient = new ClientCarteAdri();

            patient.CopyDroitsAMO(card);

            Assert.Equal("0100", Assert.Single(patient.CarteVitale.PeriodeCouv).CodeSituation);
            Assert.Equal("1", patient.CarteVitale.AT.CodeAT);
        }

        [Fact]
        public void SetSituationCourante_TakesTheSituationOfAPatientWithoutALD()
        {
            var card = ReadCard();

            // The given day lies inside the coverage period, whose situation code 0002 is then set
            // on the beneficiary.
            Assert.True(card.SetSituationCourante(new DateTime(2026, 6, 15)));

            Assert.Equal("0002", card.Client2.BeneficiaireSV.CodeSituation);
        }
    }
}
