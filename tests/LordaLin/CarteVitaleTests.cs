/*
 * These tests check how a carte Vitale record is turned into the patient view model through an
 * implicit conversion. They also check how the payer is chosen among the members of a family. A
 * fixed card built by Card changes only in its beneficiary quality code, its payer name and its
 * folder number. The family tests go through FamillePayeurService. The comparer tests first
 * register their locator services with RegisterDmpServices, then build DataComparerViewModel
 * instances on the shared family service. They dispose the comparers in finally blocks, so a
 * failed assert leaves nothing registered for later tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalbeVo.Diagnostic;
using CommonServiceLocator;
using Cyvelix.WebApi.Client.Services.DMP;
using GalaSoft.MvvmLight.Ioc;
using LordaLin;
using LordaLin.Services;
using LordaLin.ViewModel;
using LordaLin.ViewModel.DMP;
using PeltaTro.EntitiesV3;
using Xunit;

namespace Tests.LordaLin
{
    /// <summary>
    /// A carte Vitale read (the card record the reader hands over) turned into the patient data the
    /// carte Vitale screen compares with the patient's folder (DataClientViewModel).
    /// </summary>
    public class CarteVitaleTests
    {
        /// <summary>
        /// The folder number becomes IDDossier, codeQualite becomes the beneficiary's quality, and
        /// payeurNom is set against the patient's name "MARTIN" to decide who pays. DateADR is
        /// today, so the rights dates stay relative to the day the test runs.
        /// </summary>
        private static ClientCarteAdri Card(string codeQualite, string payeurNom, uint folder = 42) => new ClientCarteAdri
        {
            Client = new ClientV3
            {
                EtatCivil = new EtatCivilV3 { Numero = folder, Nom = "MARTIN", Prenom = "JEAN" },
                EtatCivilPayeur = new EtatCivilV3 { Nom = payeurNom, Prenom = "Jean" },
                NumeroSS = "185046912345678",
                DateNaissance = new DateTime(1985, 4, 12),
                DateNaissanceSV = 850412,
                Adresse1 = "1 RUE HAUTE",
                CodePostal = "69001",
                Ville = "LYON",
            },
            Client2 = new Client2FixeV3
            {
                EtatCivilPatient = new EtatCivil2V3 { Nom = "MARTIN", Prenom = "JEAN" },
                EtatCivilPayeur = new EtatCivil2V3(),
                BeneficiaireSV = new BeneficiaireV3 { CodeQualite = codeQualite },
                DateADR = DateTime.Today,
            },
            NoAttestation = 1,  // no insurer attestation handed with the card
        };

        [Fact]
        public void Card_read_gives_the_patient_identity_address_and_rights()
        {
            // Assigning the card record to a DataClientViewModel runs the implicit conversion.
            DataClientViewModel patient = Card("0", "martin ");

            Assert.NotNull(patient);
            Assert.Equal(42, patient.IDDossier);
            Assert.Equal("MARTIN", patient.Nom);
            Assert.Equal("JEAN", patient.Prenom);
            // The 15 digits are split into groups of 1, 2, 2, 2, 3, 3 and 2.
            Assert.Equal("1 85 04 69 123 456 78", patient.NumeroSS);  // the 15 characters, grouped
            Assert.Equal("12/04/1985", patient.DateNaissanceStr);
            // Beneficiary quality 0: the insured person; the payer named as the patient pays.
            Assert.True(patient.EstAssure);
            // The payer name is "martin " here, in lower case with a trailing space, and it still
            // matches the patient's "MARTIN".
            Assert.True(patient.EstPayeur);
            // The beneficiary gives no address: the card holder's is taken.
            Assert.Equal("1 RUE HAUTE" + Environment.NewLine + "69001 LYON", patient.Adresse);
            // This card has no rights period, so the AMO rights read as closed.
            Assert.Equal("Droits fermés", patient.DroitsAMO);
        }

        [Fact]
        public void Card_with_open_AMO_rights_and_no_beneficiary_group_gives_the_rights()
        {
            ClientCarteAdri card = Card("0", "MARTIN");
            // An empty card group plus a rights period running from a year ago to a year ahead
            // gives open rights.
            card.CarteVitale = new VitalePatientV3();   // the card's groups as the ADRi copy leaves them
            card.PeriodeDroits = new PeriodeDroitsV3
            {
                NbAmoDroits = 1,
                ListePeriodeDroitsAMO = new List<DatePeriodeV3> { new DatePeriodeV3 { DateDebut = DateTime.Today.AddYears(-1), DateFin = DateTime.Today.AddYears(1) } },
            };

            DataClientViewModel patient = card;

            Assert.Equal("Droits ouverts", patient?.DroitsAMO);
            // With no AT data on the card, the work-accident field reads "Aucun".
            Assert.Equal("Aucun", patient.ATStr);
        }

        [Fact]
        public void Family_on_the_card_pays_through_the_insured_person_when_nobody_else_pays()
        {
            using (var family = new FamillePayeurService(new ConsoleLogManager()))
            {
                // Both cards name "DURAND" as payer, so neither patient is payer by name; the
                // child also has quality "6".
                DataClientViewModel insured = Card("0", "DURAND", 42);   // insured, but not named as payer
                DataClientViewModel child = Card("6", "DURAND", 43);
                // The comparer indexes give each family member its place, 0 for the insured person
                // and 1 for the child.
                insured.ComparerIndex = 0;
                child.ComparerIndex = 1;

                // The principal is set first. The child is then registered before the insured
                // person, and the insured person still becomes the payer.
                family.SetPrincipal(insured);
                family.RegisterFamilyMember(child);
                family.RegisterFamilyMember(insured);

                // The insured person becomes the payer, on the screen's beneficiary as well.
                Assert.True(insured.EstPayeur);
                Assert.Equal(42, family.GetPayeurInfos().IDDossier);
                // The payer's own folder is left out of the family ids, so only the child's 43
                // remains.
                Assert.Equal(new[] { 43 }, family.GetFamilyIds());
            }
        }

        /// <summary>The services a comparer's DMP part takes from the locator; the DMP middleware is not here.</summary>
        private static void RegisterDmpServices()
        {
            // SimpleIoc.Default is process-wide. Each registration is guarded so that calling this
            // from several tests registers once. The session service is a factory that returns
            // null.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
            if (!SimpleIoc.Default.IsRegistered<ILogManager>())
                SimpleIoc.Default.Register<ILogManager>(() => new ConsoleLogManager());
            if (!SimpleIoc.Default.IsRegistered<IDMPNotifyService>())
                SimpleIoc.Default.Register<IDMPNotifyService, DMPErrorsService>();
            if (!SimpleIoc.Default.IsRegistered<IDMPSessionService>())
                SimpleIoc.Default.Register<IDMPSessionService>(() => null);
        }

        [Fact]
        public async Task Payer_chosen_in_the_card_window_is_the_only_folder_marked_payer()
        {
            RegisterDmpServices();
            using (var family = new FamillePayeurService(new ConsoleLogManager()))
            {
                // The payer choice window model is created before the comparers. As the assert
                // below shows, its DossierPayeurs list is filled from their SetDataAsync calls.
                var payerChoice = new PayeurSelectionViewModel();
                var mother = new DataComparerViewModel(null, null, null, null, null, family, null, index: 0);
                var child = new DataComparerViewModel(null, null, null, null, null, family, null, index: 1);
                try
                {
                    // Two folders found for the card's beneficiaries, neither named as payer.
                    await mother.SetDataAsync(Card("6", "DURAND", 42), DataSelectionSource.BasePatient);
                    await child.SetDataAsync(Card("6", "DURAND", 43), DataSelectionSource.BasePatient);

                    // The folder ids are sorted before comparing, because the list order is not
                    // fixed.
                    Assert.Equal(new[] { 42, 43 }, payerChoice.DossierPayeurs.Select(p => p.IDDossier).OrderBy(i => i));
                    // The index is found by folder id rather than assumed from position, for the
                    // same reason.
                    payerChoice.SelectedPayIndex = payerChoice.DossierPayeurs.ToList().FindIndex(p => p.IDDossier == 42);
                    payerChoice.SelectionCommand.Execute(null);

                    Assert.True(mother.DossierPatient.EstPayeur);
                    Assert.False(child.DossierPatient.EstPayeur);
                    Assert.Equal(42, family.GetPayeurInfos().IDDossier);
                    Assert.Equal(new[] { 43 }, family.GetFamilyIds());
                }
                finally
                {
                    // The window model and both comparers are released even when an assert fails,
                    // so they cannot react to the next test's data.
                    payerChoice.Cleanup();
                    mother.Dispose();
                    child.Dispose();
                }
            }
        }

        [Fact]
        public async Task Card_can_be_saved_again_after_a_save_refused_on_ADRi_rights()
        {
            RegisterDmpServices();
            using (var family = new FamillePayeurService(new ConsoleLogManager()))
            {
                // ApiIsOk is set to true, so the refused save below comes from the rights check.
                var comparer = new DataComparerViewModel(null, null, null, null, null, family, null, index: 0) { ApiIsOk = true };
                try
                {
                    // Folder 0 means no existing folder, which makes the card a new patient.
                    await comparer.SetDataAsync(Card("0", "MARTIN", 0), DataSelectionSource.CarteVitale);
                    ClientCarteAdri adri = Card("0", "MARTIN", 0);   // ADRi's answer: rights with no period
                    // ADRi answers with a rights proof that holds no period, so no current
                    // situation can be derived from it.
                    adri.Client2.BeneficiaireSV.JustificatifDroits = new JustificatifV3();
                    await comparer.SetDataAsync(adri, DataSelectionSource.ADRi);
                    // Choosing ADRi as the AMO source makes its empty rights the ones a save would
                    // use.
                    comparer.ChoixAMO = DataSelectionSource.ADRi;

                    // A new folder from the card with ADRi's rights: no current situation, the save is refused.
                    comparer.CreateNewDossierCommand.Execute(null);
                    // After the refusal Saving is false, so the card can be saved again.
                    Assert.False(comparer.Saving);
                }
                finally
                {
                    comparer.Dispose();
                }
            }
        }

        [Fact]
        public void Patient_email_whose_domain_has_a_hyphen_and_a_subdomain_is_accepted_for_the_DMP()
        {
            RegisterDmpServices();
            // The DMP form takes these services from the locator when it is built, so they are
            // registered first. The window helper is a factory that returns null.
            if (!SimpleIoc.Default.IsRegistered<IValidationService>())
                SimpleIoc.Default.Register<IValidationService, AttributeValidationService>();
            if (!SimpleIoc.Default.IsRegistered<IWindowInteropHelperService>())
                SimpleIoc.Default.Register<IWindowInteropHelperService>(() => null);
            var form = new DMPCreateViewModel { Email = "claire.martin@mail.ac-lyon.fr" };

            // Only the Email property is validated. The address has a hyphen and a subdomain in
            // its domain part.
            Assert.True(new AttributeValidationService().Validate(form, nameof(form.Email)));
        }
    }
}
