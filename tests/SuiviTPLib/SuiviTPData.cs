using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using BeldaZo.Manager;
using BeldaZo.Manager.Managers;
using CalbeVo;
using CalbeVo.Diagnostic;
using CaldelixNetDAL;
using CaldelixNetDAL.Services;
using CaldelixNetLib.Converter;
using CaldelixNetLib.Interop;
using Microsoft.Win32;
using PeltaTro.EntitiesV3;
using PeltaTro.GroupeB2;
using SuiviTPLib.ViewModel;
using Tests.CaldelixNetLib;

namespace Tests.SuiviTPLib
{
    /// <summary>
    /// A practice's data for the third-party payment follow-up, in a fresh folder that the Cyvelix
    /// registry key names: FSE records (JNFSE) with their SESAM-Vitale claim files, RSP 580 return
    /// records (JNRET), and the invoice headers and lines of each return, written through the DAL's
    /// own repository.
    /// </summary>
    internal sealed class SuiviTPData : IDisposable
    {
        internal const int Cabinet = 1;
        internal const string NumeroPS = "12345678";
        private const string KeyCyvelix = "SOFTWARE\\Cyvelix\\Cyvelix";

        private readonly Dictionary<string, object> _saved = new Dictionary<string, object>();
        internal readonly string Dir;

        internal SuiviTPData()
        {
            Dir = BtrieveFiles.NewFolder();
            foreach (var key in new[] { KeyCyvelix, Juliew.Registries.KRoot }.Distinct())
                using (var rk = Registry.LocalMachine.CreateSubKey(key))
                {
                    _saved[key] = rk.GetValue("Datas");
                    rk.SetValue("Datas", Dir);
                }
            CaldelixNetDALManager.Initialize(Dir);
            BtrieveFiles.Create<InteropBtrieve.caldelixFSE>(Path.Combine(Dir, "JNFSE01.dat"), new[]
            {
                BtrieveFiles.Segment<InteropBtrieve.caldelixFSE>("NumFSE", 4, 1),
                BtrieveFiles.Segment<InteropBtrieve.caldelixFSE>("Cabinet", 2, 1),
                BtrieveFiles.Segment<InteropBtrieve.caldelixFSE>("NumEmission", 2, 1),
            });
            BtrieveFiles.Create<InteropBtrieve.caldelixFichierSesam>(Path.Combine(Dir, "JNRET01.dat"), new[]
            {
                BtrieveFiles.Segment<InteropBtrieve.caldelixFichierSesam>("NumFichier", 4, 14, BtrieveFiles.Unique),
            });
        }

        /// <summary>
        /// The view model as the locator builds it, on the managers and services it registers.
        /// </summary>
        internal static MainViewModel NewViewModel()
        {
            var logger = new ConsoleLogManager();
            var btrieve = new BtrieveService(logger);
            var vm = new MainViewModel(new RSPManager(), new FSEManager(), new AMCPyxManager(logger), new TablePyxVitalManager(logger), btrieve,
                new Client3Service(btrieve, logger), new Soin1Service(btrieve, logger), new SoinObsService(btrieve, logger));
            vm.CabinetId = Cabinet;
            vm.NumeroPS = NumeroPS;
            vm.PraticienNomPrenom = "Dr TORRES";
            vm.Banque = vm.ListeBanques.First();
            return vm;
        }

        /// <summary>
        /// Runs the window's load command and waits for it to end (IsBusy back to false).
        /// </summary>
        internal static void Load(MainViewModel vm)
        {
            RunAndWaitLoad(vm, () => vm.GetDataCommand.Execute(null));
        }

        /// <summary>
        /// Runs an action of the view model that ends by loading the data again, and waits for the
        /// load to end.
        /// </summary>
        internal static void RunAndWaitLoad(MainViewModel vm, Action action)
        {
            using (var done = new ManualResetEventSlim())
            {
                bool started = false;
                System.ComponentModel.PropertyChangedEventHandler handler = (s, e) =>
                {
                    if (e.PropertyName != nameof(MainViewModel.IsBusy)) return;
                    if (vm.IsBusy) started = true;
                    else if (started) done.Set();
                };
                vm.PropertyChanged += handler;
                action();
                if (!done.Wait(TimeSpan.FromSeconds(60)))
                    throw new TimeoutException("GetDataCommand");
                vm.PropertyChanged -= handler;
            }
            // The load ends by stopping the engine; the Btrieve engine starts again on the next
            // call, the stand-in once it is initialised again.
            CaldelixNetDALManager.Initialize(CaldelixNetDALManager.PathBtrieve);
        }

        /// <summary>
        /// An FSE sent in a batch (record in JNFSE) and its claim file under IRIS\cab1\fse: the
        /// SESAM-Vitale groups of the invoice, the practitioner, the patient and the totals.
        /// cadre "2" is third-party payment on AMO, "3" on AMO and AMC.
        /// </summary>
        internal void AddFse(int numero, int fiche, string nom, string prenom, string nir, DateTime date, decimal amo, decimal amc, string cadre = "2")
        {
            var fse = new FseV3 { NumeroFSE = numero, Cabinet = Cabinet, IndexLot = 1, NumeroLOT = 1, Fiche = fiche, DateFSE = date, DateLot = date };
            BtrieveFiles.Insert(Path.Combine(Dir, "JNFSE01.dat"), CaldelixHelper.ConversionNetToCaldelix<FseV3, InteropBtrieve.caldelixFSE>(fse));
            WriteClaim("fse", numero, nom, prenom, nir, date, amo, amc, cadre);
        }

        /// <summary>
        /// A standalone AMC request (record in JNDRE) and its claim file under IRIS\cab1\dre, whose
        /// AMC group carries the given complementary zone 2.
        /// </summary>
        internal void AddDre(int numero, string nom, string prenom, string nir, DateTime date, decimal amc, string zoneAMC)
        {
            var path = Path.Combine(Dir, "JNDRE01.dat");
            if (!File.Exists(path))
                BtrieveFiles.Create<InteropBtrieve.caldelixDRE>(path, new[]
                {
                    BtrieveFiles.Segment<InteropBtrieve.caldelixDRE>("NumFSE", 4, 1),
                    BtrieveFiles.Segment<InteropBtrieve.caldelixDRE>("Cabinet", 2, 1),
                    BtrieveFiles.Segment<InteropBtrieve.caldelixDRE>("NumEmission", 2, 1),
                });
            var dre = new DreV3 { NumeroFSE = numero, Cabinet = Cabinet, DateFSE = date, DateLot = date };
            BtrieveFiles.Insert(path, CaldelixHelper.ConversionNetToCaldelix<DreV3, InteropBtrieve.caldelixDRE>(dre));
            WriteClaim("dre", numero, nom, prenom, nir, date, 0m, amc, "3", Group(1321, "", "", "", "", zoneAMC));
        }

        private void WriteClaim(string kind, int numero, string nom, string prenom, string nir, DateTime date, decimal amo, decimal amc, string cadre, params byte[][] extra)
        {
            var buffer = new List<byte>();
            buffer.AddRange(Group(1110, numero.ToString(), "O", date.ToString("yyyyMMdd") + "0000", ""));
            buffer.AddRange(Group(1120, NumeroPS, "1", "TORRES", "ANNA"));
            buffer.AddRange(Group(0101, "", "", "", "", "", "", "", nir.Substring(0, 13), nir.Substring(13), "01", "751", "0000"));
            buffer.AddRange(Group(0104, nom, nom, prenom));
            buffer.AddRange(Group(1310, "01", "751", "0000"));
            buffer.AddRange(Group(1410, cadre));
            foreach (var group in extra)
                buffer.AddRange(group);
            buffer.AddRange(Group(1910, "1", Cents(amo + amc), Cents(amo), "0", Cents(amc), Cents(amc)));
            var folder = Path.Combine(Dir, "IRIS", "cab" + Cabinet, kind);
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, numero.ToString("000000000") + "00." + kind), buffer.ToArray());
        }

        /// <summary>
        /// A processed RSP 580 return of the practitioner (record in JNRET) with one transfer.
        /// </summary>
        internal FichierSesamV3 AddRsp(uint numero, DateTime dateVirement, decimal montant, string organisme)
        {
            var rsp = new FichierSesamV3
            {
                NumeroFichier = numero,
                NomFichier = numero.ToString("X"),
                NumeroCabinet = Cabinet,
                TypeRetour = 1,
                NormeRSP = 80,
                StatutRspTraitement = "O",
                NumeroDestinataire = uint.Parse(NumeroPS) * 10 + 1,
                NumeroMandataire = 751,
                MontantVirement = montant,
                DateVirement = dateVirement,
                NombreVirements = 1,
                TypeEmetteur = "CS",
                OrganismePayeur = organisme,
                NumeroOrganisme = "01751000",
                LibelleVirement1 = "VIR " + organisme,
            };
            BtrieveFiles.Insert(Path.Combine(Dir, "JNRET01.dat"), CaldelixHelper.ConversionNetToCaldelix<FichierSesamV3, InteropBtrieve.caldelixFichierSesam>(rsp));
            return rsp;
        }

        /// <summary>
        /// An invoice of a return: its header and its Noemie lines 103 (insured and beneficiary)
        /// and 198 (AMO part: state P paid, R rejected, D deferred), with a 294 rejection line
        /// when rejected.
        /// </summary>
        internal void AddFactureRsp(uint fichier, short index, uint numeroFacture, DateTime date, string nom, string prenom, string nir, string etatAMO, decimal payeAMO, decimal montantVirement)
        {
            var lignes = new List<LigneFactureRspV3>
            {
                Ligne(fichier, index, 0, 103, "10301" + nir.Substring(0, 13) + nir.Substring(13) + nom.PadRight(25) + nom.PadRight(25) + prenom.PadRight(15)
                    + new string(' ', 15) + "010180" + "1" + nom.PadRight(25) + prenom.PadRight(15) + "0000"),
                Ligne(fichier, index, 1, 198, "19801" + Amount(payeAMO) + etatAMO + Amount(payeAMO) + "P"),
            };
            var header = new HeaderFactureRspV3
            {
                NumeroFichier = fichier,
                Cabinet = Cabinet,
                IndexFacture = index,
                IndexVirementDansRSP = 0,
                Retour = new RetourRsp { TypeRSP = "01", NumeroLieuExec = "" },
                Facture = new FactureRsp { NumeroFacture = numeroFacture, DateFacture = date, TypeFacture = "F", NumeroLot = "001", DateLot = date, TypeTraitementAMC = "", NatureAssurance = "10" },
                LibelleVirement1 = "VIR",
                LibelleVirement2 = "",
                MontantVirement = montantVirement,
                DateRapprochement = DateTime.MinValue,
                Lignes = lignes,
            };
            CaldelixNetDALManager.FichierSesamRepository.AddorUpdateHeaderFacture(header);
        }

        private static LigneFactureRspV3 Ligne(uint fichier, short facture, short index, short type, string datas)
        {
            return new LigneFactureRspV3
            {
                NumeroFichier = fichier,
                Cabinet = Cabinet,
                IndexFacture = facture,
                IndexLigne = index,
                TypeLigneFacture = type,
                DatasLigne = datas.PadRight(400).ToCharArray(),
            };
        }

        private static string Amount(decimal value) => ((int)(value * 100)).ToString("00000000");

        private static string Cents(decimal value) => ((int)(value * 100)).ToString();

        /// <summary>
        /// A SESAM-Vitale group: its number on two bytes, its length, then each field as its
        /// length and its characters.
        /// </summary>
        private static byte[] Group(ushort numero, params string[] fields)
        {
            // Every field of the group is written, those not given empty, as the reader walks
            // them all.
            var type = typeof(G1110_IdentFacture).Assembly.GetTypes().Single(t => t.Name.StartsWith("G" + numero.ToString("0000") + "_"));
            int count = type.GetProperties().Count(p => p.GetCustomAttributes(typeof(DataInGroupSVAttribute), false).Any());
            var content = new List<byte>();
            foreach (var f in fields.Concat(Enumerable.Repeat("", count - fields.Length)))
            {
                content.Add((byte)f.Length);
                content.AddRange(Encoding.ASCII.GetBytes(f));
            }
            var bytes = new List<byte> { (byte)(numero >> 8), (byte)(numero & 0xFF), (byte)content.Count };
            bytes.AddRange(content);
            return bytes.ToArray();
        }

        public void Dispose()
        {
            CaldelixNetDALManager.DisposeBtrieve();
            foreach (var saved in _saved)
                using (var rk = Registry.LocalMachine.CreateSubKey(saved.Key))
                {
                    if (saved.Value == null) rk.DeleteValue("Datas", false);
                    else rk.SetValue("Datas", saved.Value);
                }
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
