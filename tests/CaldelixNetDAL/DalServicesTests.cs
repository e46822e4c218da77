/*
 * Checks the data-access services on Btrieve files built in a fresh folder by BtrieveFiles. Each
 * test creates its files and records first, then either opens a BtrieveService on that folder and
 * hands it to PatientService, Soin1Service or AgendaService, or initialises the static
 * CaldelixNetDALManager and uses its repositories. The Btrieve collection keeps these tests from
 * running alongside others of that collection, which matters because the manager is shared static
 * state and each test points it at its own folder.
 */
using System;
using System.IO;
using System.Linq;
using CaldelixNetDAL.Services;
using CaldelixNetLib.Converter;
using Tests.CaldelixNetLib;
using Xunit;
using static CaldelixNetLib.Interop.InteropBtrieve;

namespace Tests.CaldelixNetDAL
{
    /// <summary>
    /// DAL services as the screens create them (a BtrieveService initialised on a data folder), on
    /// files made through CaldelixNetLib and kept by the engine stand-in.
    /// </summary>
    [Collection("Btrieve")]
    public class DalServicesTests
    {
        /// <summary>
        /// Initialize must succeed on the folder before the service is handed on; a failed
        /// initialisation stops the test here rather than in a later read.
        /// </summary>
        private static BtrieveService Dal(string dir)
        {
            var btrieve = new BtrieveService(null);
            Assert.True(btrieve.Initialize(dir));
            return btrieve;
        }

        /// <summary>
        /// Creates the files a PatientService opens: clients.dat with a unique key on the patient
        /// number and a name key that accepts duplicates, Clients2, Clieindx and Clients4 each
        /// keyed on the patient number, and the mutual and attestation files. Only clients.dat and
        /// Clients2.dat get records: patients 7 and 9 in the first, patient 7 alone in the second.
        /// </summary>
        private static string PatientFiles()
        {
            var dir = BtrieveFiles.NewFolder();
            BtrieveFiles.Create<caldelixClientsData>(Path.Combine(dir, "clients.dat"),
                new[] { BtrieveFiles.Segment<caldelixClientsData>("etCiv.numero", 4, 14, BtrieveFiles.Unique) },
                new[] { BtrieveFiles.Segment<caldelixClientsData>("etCiv.nom", 20, 0, BtrieveFiles.ModifiableDuplicates) });
            BtrieveFiles.Create<caldelixClients2Data>(Path.Combine(dir, "Clients2.dat"), 1024,
                new[] { BtrieveFiles.Segment<caldelixClients2Data>("etCiv.numero", 4, 14, BtrieveFiles.Unique) });
            BtrieveFiles.Create<caldelixClients3Data>(Path.Combine(dir, "Clieindx.dat"),
                new[] { BtrieveFiles.Segment<caldelixClients3Data>("Patient.numero", 4, 14, BtrieveFiles.Unique) });
            BtrieveFiles.Create<caldelixClients4Data>(Path.Combine(dir, "Clients4.dat"),
                new[] { BtrieveFiles.Segment<caldelixClients4Data>("numero", 4, 14, BtrieveFiles.Unique) });
            BtrieveFiles.Create<caldelixClientMutuelle>(Path.Combine(dir, "Cliemut.dat"),
                new[] { BtrieveFiles.Segment<caldelixClientMutuelle>("numero", 4, 14, BtrieveFiles.Unique), BtrieveFiles.Segment<caldelixClientMutuelle>("NumMut", 2, 1, BtrieveFiles.Unique) });
            BtrieveFiles.Create<caldelixAttestationAMC>(Path.Combine(dir, "amc_att.dat"),
                new[] { BtrieveFiles.Segment<caldelixAttestationAMC>("NumFiche", 4, 14, BtrieveFiles.Unique) });
            // Names fill fixed-width 20-character fields, which is why the asserts trim what is
            // read back.
            BtrieveFiles.Insert(Path.Combine(dir, "clients.dat"),
                new caldelixClientsData { etCiv = new caldelixEtatCivil { numero = 7, nom = BtrieveFiles.Text("DUPONT", 20), prenom = BtrieveFiles.Text("JEAN", 20) } },
                new caldelixClientsData { etCiv = new caldelixEtatCivil { numero = 9, nom = BtrieveFiles.Text("MARTIN", 20), prenom = BtrieveFiles.Text("ANNE", 20) } });
            BtrieveFiles.Insert(Path.Combine(dir, "Clients2.dat"),
                new caldelixClients2Data { etCiv = new caldelixEtatCivil2 { numero = 7 } });
            return dir;
        }

        [Fact]
        public void Patient_is_read_with_its_records_and_updated()
        {
            var dir = PatientFiles();
            var patients = new PatientService(Dal(dir), null);

            var patient = patients.GetPatientById(7);
            Assert.Equal("DUPONT", patient.Client.EtatCivil.Nom.Trim());
            Assert.Equal("JEAN", patient.Client.EtatCivil.Prenom.Trim());
            Assert.Equal(7u, patient.Client2.EtatCivilPatient.Numero);
            // Clieindx.dat exists but holds no record, so the third part of the patient is null
            // rather than an empty object.
            Assert.Null(patient.Client3);
            // Patient 8 is in no file, and the service returns null instead of throwing.
            Assert.Null(patients.GetPatientById(8));

            patient.Client.EtatCivil.Nom = "DURAND";
            Assert.True(patients.UpdatePatient(patient));
            // A second service on the same folder reads DURAND, so the update reached the file,
            // and patient 9 is left untouched.
            Assert.Equal("DURAND", new PatientService(Dal(dir), null).GetPatientById(7).Client.EtatCivil.Nom.Trim());
            Assert.Equal("MARTIN", patients.GetPatientById(9).Client.EtatCivil.Nom.Trim());
        }

        [Fact]
        public void Acts_of_a_patient_are_numbered_on_add_and_listed_through_the_key_the_service_adds()
        {
            var dir = BtrieveFiles.NewFolder();
            var soins = Path.Combine(dir, "soins.dat");
            // The acts file here has only the patient+date key and the date+act-number key; the
            // test name expects the service to add the key it lists by.
            BtrieveFiles.Create<caldelixSoinsData>(soins,
                new[] { BtrieveFiles.Segment<caldelixSoinsData>("client", 4, 14), BtrieveFiles.Segment<caldelixSoinsData>("date", 4, 1) },
                new[] { BtrieveFiles.Segment<caldelixSoinsData>("date", 4, 1), BtrieveFiles.Segment<caldelixSoinsData>("numSoin", 4, 14) });
            BtrieveFiles.Insert(soins,
                new caldelixSoinsData { client = 7, date = 1151205, numSoin = 1, mntS = 2300 },
                new caldelixSoinsData { client = 9, date = 1151206, numSoin = 1, mntS = 3000 });
            var acts = new Soin1Service(Dal(dir), null);

            // 12.50 is stored in hundredths, as the amount 2300 shows when it comes back as 23.
            var added = new global::PeltaTro.EntitiesV3.Soin1V3 { NumeroClient = 7, DateDuSoin = new DateTime(2015, 12, 20), MontantSoin = 12.50m, CodeSecuActe = "C" };
            Assert.True(acts.Add(added));
            // Patient 7 already has act 1, so the added act gets number 2, and it is written back
            // into the object passed in.
            Assert.Equal(2u, added.NumeroSoin);

            var list = acts.GetAllPatientSoin1s(7);
            // 1151205 reads back as 2015-12-05; the acts come in date order, and patient 9's act
            // is left out.
            Assert.Equal(new[] { new DateTime(2015, 12, 5), new DateTime(2015, 12, 20) }, list.Select(s => s.DateDuSoin));
            Assert.Equal(new[] { 23m, 12.50m }, list.Select(s => s.MontantSoin));
            Assert.Equal("C", list[1].CodeSecuActe.Trim());
        }

        [Fact]
        public void Acts_are_listed_once_and_only_within_the_dates_asked()
        {
            var dir = PatientFiles();
            var soins = Path.Combine(dir, "soins.dat");
            // Three keys this time: patient+date, date+act number, and patient+date+act number.
            BtrieveFiles.Create<caldelixSoinsData>(soins,
                new[] { BtrieveFiles.Segment<caldelixSoinsData>("client", 4, 14), BtrieveFiles.Segment<caldelixSoinsData>("date", 4, 1) },
                new[] { BtrieveFiles.Segment<caldelixSoinsData>("date", 4, 1), BtrieveFiles.Segment<caldelixSoinsData>("numSoin", 4, 14) },
                new[] { BtrieveFiles.Segment<caldelixSoinsData>("client", 4, 14), BtrieveFiles.Segment<caldelixSoinsData>("date", 4, 1), BtrieveFiles.Segment<caldelixSoinsData>("numSoin", 4, 14) });
            BtrieveFiles.Create<caldelixSoins2Data>(Path.Combine(dir, "Soins2.dat"),
                new[] { BtrieveFiles.Segment<caldelixSoins2Data>("Date", 4, 1, BtrieveFiles.Unique), BtrieveFiles.Segment<caldelixSoins2Data>("numSoin", 4, 14, BtrieveFiles.Unique) });
            BtrieveFiles.Insert(soins,
                new caldelixSoinsData { client = 3, date = 1151205, numSoin = 1, mntS = 2300 },
                new caldelixSoinsData { client = 7, date = 1151206, numSoin = 1, mntS = 3000 });
            // The static manager is pointed at this folder, which also holds the patient files, so
            // its repositories read these files until another test initialises it again.
            Assert.True(global::CaldelixNetDAL.CaldelixNetDALManager.Initialize(dir));

            // Patient 7's act is the last of the file on the patient key; patient 8 does not exist.
            Assert.Single(global::CaldelixNetDAL.CaldelixNetDALManager.PatientRepo.GetPatientByIdWithSoins(7).Soins);
            Assert.Null(global::CaldelixNetDAL.CaldelixNetDALManager.PatientRepo.GetPatientByIdWithSoins(8));
            // The first act after the start lies past the end.
            Assert.Empty(new Soin1Service(Dal(dir), null).GetSoins1List(new DateTime(2015, 12, 1), new DateTime(2015, 12, 3)));
        }

        [Fact]
        public void A_claim_number_missing_from_the_practice_file_is_not_found()
        {
            var dir = BtrieveFiles.NewFolder();
            // The claim file is keyed on claim number, practice and emission number; only claim
            // 125 of practice 1 exists, and JNFSP01.dat holds the matching record.
            BtrieveFiles.Create<caldelixFSE>(Path.Combine(dir, "JNFSE01.dat"),
                new[] { BtrieveFiles.Segment<caldelixFSE>("NumFSE", 4, 1), BtrieveFiles.Segment<caldelixFSE>("Cabinet", 2, 1), BtrieveFiles.Segment<caldelixFSE>("NumEmission", 2, 1) });
            BtrieveFiles.Insert(Path.Combine(dir, "JNFSE01.dat"), new caldelixFSE { NumFSE = 125, Cabinet = 1 });
            BtrieveFiles.Create<caldelixFsp>(Path.Combine(dir, "JNFSP01.dat"),
                new[] { BtrieveFiles.Segment<caldelixFsp>("Numero", 4, 14, BtrieveFiles.Unique) });
            BtrieveFiles.Insert(Path.Combine(dir, "JNFSP01.dat"), new caldelixFsp { Numero = 125, Cabinet = 1 });
            Assert.True(global::CaldelixNetDAL.CaldelixNetDALManager.Initialize(dir));

            Assert.Equal(125, global::CaldelixNetDAL.CaldelixNetDALManager.FseRepository.GetFse(1, 125).NumeroFSE);
            // A missing claim number throws BtrieveKeyNotFoundException instead of returning null,
            // unlike the patient lookup.
            Assert.Throws<global::CaldelixNetDAL.CaldelixNetException.BtrieveKeyNotFoundException>(() => global::CaldelixNetDAL.CaldelixNetDALManager.FseRepository.GetFse(1, 124));
            Assert.Throws<global::CaldelixNetDAL.CaldelixNetException.BtrieveKeyNotFoundException>(() => global::CaldelixNetDAL.CaldelixNetDALManager.FspRepository.GetFsp(1, 124));
        }

        [Fact]
        public void Practice_settings_are_read_from_the_practice_files()
        {
            var dir = BtrieveFiles.NewFolder();
            var practitioners = new[]
            {
                new constWCabinet { titre1 = BtrieveFiles.Text("CHIRURGIEN DENTISTE", 30) },
                new constWCabinet { titre1 = BtrieveFiles.Text("ORTHODONTISTE", 30) },
            };
            // const_w.dat is written as raw bytes, not through Btrieve: the common header struct
            // with NbCabs 2, then one cabinet struct per practitioner, back to back.
            File.WriteAllBytes(Path.Combine(dir, "const_w.dat"), new[] { CaldelixHelper.ConvertStructToByteArray(new constWCommun { NbCabs = 2 }) }
                .Concat(practitioners.Select(CaldelixHelper.ConvertStructToByteArray)).SelectMany(b => b).ToArray());
            // const_w2.dat follows the same layout with default structs: a header and two
            // cabinets.
            File.WriteAllBytes(Path.Combine(dir, "const_w2.dat"), new[] { CaldelixHelper.ConvertStructToByteArray(new constW2Entete()),
                CaldelixHelper.ConvertStructToByteArray(new constW2Cabinet()), CaldelixHelper.ConvertStructToByteArray(new constW2Cabinet()) }.SelectMany(b => b).ToArray());
            Assert.True(global::CaldelixNetDAL.CaldelixNetDALManager.Initialize(dir));

            var cabinet = global::CaldelixNetDAL.CaldelixNetDALManager.CabinetRepo.GetCabinet();

            Assert.Equal((ushort)2, cabinet.CabinetCommun.NombreCabinets);
            // Practitioners come back in the order of their structs in the file.
            Assert.Equal(new[] { "CHIRURGIEN DENTISTE", "ORTHODONTISTE" }, cabinet.Praticiens.Select(p => p.PratWV3.Titre1.Trim()));
            Assert.NotNull(cabinet.Praticiens[1].PratW2V3);
            // With no colour data the second practitioner gets exactly one colour, equal to
            // GetDefault(2).
            Assert.Equal(global::PeltaTro.EntitiesV3.PratColorV3.GetDefault(2), cabinet.Praticiens[1].Colors.Single());
        }

        [Fact]
        public void An_appointment_remark_kept_as_plain_text_is_read_with_its_text()
        {
            var dir = BtrieveFiles.NewFolder();
            var agenda = Path.Combine(dir, "agenda01.dat");
            BtrieveFiles.Create<caldelixAgendaDay>(agenda, new[] { BtrieveFiles.Segment<caldelixAgendaDay>("Jour", 2, 14, BtrieveFiles.Unique) });
            var at = new DateTime(2024, 3, 12, 9, 0, 0);
            // The day record carries a fixed array of slots; only the first is filled, and NbRDV
            // says one is in use.
            var slots = new caldelixAgendaRV[150];
            // The old form of a remark: its 40 bytes hold the text itself.
            slots[0] = new caldelixAgendaRV { Fauteuil = 1, Heure = at.GetHeureCourteV3(), Duree = 30, Fiche = 7, RemarqRDV = System.Text.Encoding.Default.GetBytes("APPORTER LES RADIOS DU PANORAMIQUE".PadRight(40)) };
            // Hour and day go in through their short stored forms from GetHeureCourteV3 and
            // GetDateCourteV3, and the remark is padded to 40 bytes with spaces.
            BtrieveFiles.Insert(agenda, new caldelixAgendaDay { Jour = at.GetDateCourteV3(), NbRDV = 1, RDV = slots });

            var rdv = new AgendaService(Dal(dir), null).LoadCabinetAgenda(1).Single();
            // DateRdv is rebuilt from the stored day and hour and must equal the original 9:00 on
            // that date.
            Assert.Equal(at, rdv.DateRdv);
            // OldRemarques holds the text with the padding removed.
            Assert.Equal("APPORTER LES RADIOS DU PANORAMIQUE", rdv.OldRemarques);
        }
    }
}
