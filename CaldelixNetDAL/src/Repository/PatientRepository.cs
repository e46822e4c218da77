/*
 * Reads and writes patients whose data is split over five Btrieve files: the main client file,
 * three complementary client files and a mutual-insurance file. A PatientV3 is assembled from one
 * record per file and split back into those records on write. Single reads open a file, look the
 * patient number up on key 0 and close it again. Add, Update and Remove create one handle per
 * file, run the private add, update or delete helpers in a fixed order inside a CaldelixNetManager
 * transaction, and close every handle in finally. The helpers leave a handle open while a
 * transaction is active, so the caller owns the close. Bulk reads load whole files into memory and
 * convert them in slices on parallel tasks; LectureAllPatientV3Async shares its lists and a
 * progress counter with LectureRangeAsync through instance fields.
 */
using CaldelixNetDAL.CaldelixNetException;
namespace CaldelixNetDAL.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Threading.Tasks;
    using CaldelixNetLib;
    using CaldelixNetLib.Btrieve;
    using CaldelixNetLib.Converter;
    using static CaldelixNetLib.Interop.InteropBtrieve;
    using CalbeVo.Diagnostic;

    using PeltaTro;
    using PeltaTro.EntitiesV3;

    /// <summary>
    /// Gestion de la base patient
    /// </summary>
    public class PatientRepository : IGenericDataRepository<PatientV3>
    {
        /// <summary>
        /// Number of slices GetAllPatients splits the main client file into.
        /// LectureAllPatientV3Async does not read this constant and splits its work into a fixed
        /// eight slices.
        /// </summary>
        private const int NUMBER_OF_THREADS = 10;
        /// <summary>
        /// May be null, which is why every log call in this class goes through the ?. operator; it
        /// is also handed to most CaldelixFileBase instances the class creates.
        /// </summary>
        private readonly ILogManager _logger;
        /// <summary>
        /// Guards the read-and-increment of _position, which all eight LectureRangeAsync tasks
        /// share to compute one overall progress percentage.
        /// </summary>
        private object LockObject = new object();
        /// <summary>
        /// Filtered records of the main client file. LectureAllPatientV3Async fills it and
        /// LectureRangeAsync reads it by index, each task over its own range [deb, fin). Because
        /// this list and the three dictionaries are instance fields, bulk reads on one instance
        /// must not overlap, since both calls would write the same fields.
        /// </summary>
        private List<caldelixClientsData> listeClient1V3;
        /// <summary>
        /// Complementary file 2 records keyed by etCiv.numero. A null value is the lite-mode signal
        /// that LectureRangeAsync tests to skip files 2 to 4.
        /// </summary>
        private Dictionary<uint, caldelixClients2Data> dicoClients2;
        /// <summary>
        /// File 3 records keyed by Patient.numero; set and cleared in the same branches as
        /// dicoClients2.
        /// </summary>
        private Dictionary<uint, caldelixClients3Data> dicoClients3;
        /// <summary>
        /// File 4 records keyed by numero. The key field differs per file, but LectureRangeAsync
        /// looks all three dictionaries up with the main record's etCiv.numero, so each key must
        /// hold the patient number.
        /// </summary>
        private Dictionary<uint, caldelixClients4Data> dicoClients4;
        /// <summary>
        /// Count of patients already converted across all LectureRangeAsync tasks. It is reset to 0
        /// before each bulk read and read or changed only under LockObject.
        /// </summary>
        private int _position;

        /// <summary>
        /// Initializes a new instance of the <see cref="PatientRepository"/> class. 
        /// </summary>
        /// <param name="logger">gestionnaire de log</param>
        internal PatientRepository(ILogManager logger = null)
        {
            // A null logger only silences logging; nothing in the class requires one.
            this._logger = logger;
        }

        #region Implement Interface

        /// <summary>
        /// Lecture du1 nouveau patient
        /// </summary>
        /// <param name="idPatient">Identifiant du patient à lire</param>
        /// <returns>Patient lu</returns>
        public PatientV3 GetPatientById(uint idPatient)
        {
            // The DAL manager must be initialised before a single read. Here that is an exception,
            // whereas getPatient itself reports a missing patient, an unopenable file or any read
            // error as null.
            if (!CaldelixNetDALManager.IsInit)
            {
                throw new DALNotInitializeException("Erreur sur GetPatientById");
            }

            // Null means the patient is absent from the main file, that file could not be opened,
            // or an exception occurred. Complementary parts that fail to load come back as null
            // properties instead of failing the whole read.
            return this.getPatient(idPatient);
        }

        /// <summary>
        /// Lecture du1 nouveau patient
        /// </summary>
        /// <param name="idPatient">Identifiant du patient à lire</param>
        /// <returns>Patient lu</returns>
        public PatientV3 GetPatientByIdWithSoins(uint idPatient)
        {
            // Same initialisation rule as GetPatientById, with the same exception message.
            if (!CaldelixNetDALManager.IsInit)
            {
                throw new DALNotInitializeException("Erreur sur GetPatientById");
            }

            // Soins are loaded only for a patient that was found, using the same number that read
            // the patient. A null patient is returned unchanged, without querying the care
            // repository.
            var patient = this.getPatient(idPatient);
            if (patient != null)
            {
                patient.Soins = CaldelixNetDALManager.SoinRepo.GetSoinsByPatientId(idPatient);
            }
            return patient;
        }

        /// <summary>
        /// Enregistre le1 nouveau patient
        /// </summary>
        /// <param name="item">patient à inserer dans la base</param>
        /// <returns>vrai en cas de reussite</returns>
        public bool Add(PatientV3 item)
        {
            // Delegates to the ref overload. PatientV3 is a reference type (it is compared with
            // null), so the Id, FileId and modification date that addPatient sets are visible on
            // the caller's object afterwards.
            return this.Add(ref item);
        }

        /// <summary>
        /// Enregistre le1 nouveau patient
        /// </summary>
        /// <param name="item">Patient de la base</param>
        /// <returns>vrai en cas de reussite</returns>
        public bool Add(ref PatientV3 item)
        {
            // Passed to StopTransaction in finally to say whether any step failed. Every failure
            // path sets it, including unexpected exceptions that the outer catch rethrows.
            var isException = false;
            var isTransactionStart = false;
            // One handle per file is created up front but opened only by the helper that uses it.
            // Each handle goes to its helper together with the transaction flag, so the helper
            // leaves it open, and finally closes all five, including any that a failed step never
            // reached.
            var caldelix = new CaldelixFileBase<caldelixClientsData>(CaldelixNetDALManager.FILE_CLIENTS_DAT, this._logger);
            var caldelix2 = new CaldelixFileBase<caldelixClients2Data>(CaldelixNetDALManager.FILE_CLIENTS2_DAT, this._logger);
            var caldelix3 = new CaldelixFileBase<caldelixClients3Data>(CaldelixNetDALManager.FILE_CLIENTS3_DAT, this._logger);
            var caldelix4 = new CaldelixFileBase<caldelixClients4Data>(CaldelixNetDALManager.FILE_CLIENTS4_DAT, this._logger);
            var caldelixMutuelle = new CaldelixFileBase<caldelixClientMutuelle>(CaldelixNetDALManager.FILE_CLIEMUT_DAT, this._logger);

            // Writes happen in the order main file, file 3, file 2, file 4, then mutual insurance.
            // The first CaldelixNetException logs, flags the transaction as failed and returns
            // false, so later files are not written.
            try
            {
                //--- transaction begin. Demarrage d'une transaction (début d'écriture atomique non blocante).
                isTransactionStart = CaldelixNetManager.BeginTransaction();
                // When no transaction can be started, nothing has been opened or written and false
                // is returned. Finally then skips the close calls because isTransactionStart is
                // still false.
                if (!isTransactionStart)
                {
                    return false;
                }

                try
                {
                    // The main record goes first. addPatient fills in a missing Id and FileId on
                    // item, stamps the modification date and defaults the payer before inserting.
                    this.addPatient(ref item, caldelix, isTransactionStart);
                }
                catch (CaldelixNetException.CaldelixNetException e)
                {
                    this._logger?.Error(e.Message, e);                    
                    isException = true;
                    return false;
                }

                try
                {
                    // File 3 is written before file 2. addPatient3 first copies Client3.Patient
                    // into an empty payer on item.
                    this.addPatient3(item, caldelix3, isTransactionStart);
                }
                catch (CaldelixNetException.CaldelixNetException e)
                {
                    this._logger?.Error(e.Message, e);                    
                    isException = true;
                    return false;
                }

                try
                {
                    // addPatient2 copies EtatCivilPatient into an empty payer on item.Client2
                    // before converting it.
                    this.addPatient2(item, caldelix2, isTransactionStart);
                }
                catch (CaldelixNetException.CaldelixNetException e)
                {
                    this._logger?.Error(e.Message, e);                    
                    isException = true;
                    return false;
                }



                try
                {
                    // File 4 gets no payer default. Client4 is converted and inserted as given.
                    this.addPatient4(item, caldelix4, isTransactionStart);
                }
                catch (CaldelixNetException.CaldelixNetException e)
                {
                    this._logger?.Error(e.Message, e);                    
                    isException = true;
                    return false;
                }

                try
                {
                    // The mutual-insurance record is written only when ClientMut exists and
                    // carries a non-zero IdContratCyvelix. Otherwise the add succeeds with four
                    // records.
                    if (item.ClientMut != null && item.ClientMut.IdContratCyvelix != 0)
                    {
                        this.addPatientMutuelle(item, caldelixMutuelle, isTransactionStart);
                    }
                }
                catch (CaldelixNetException.CaldelixNetException e)
                {
                    this._logger?.Error(e.Message, e);                    
                    isException = true;
                    return false;
                }
            }
            catch (Exception)
            {
                // Exceptions other than CaldelixNetException are flagged and rethrown, so finally
                // still ends the transaction as failed and closes the files before the caller sees
                // the error.
                isException = true;
                throw;
            }
            finally
            {
                //--- transaction end. Fin de la transaction
                if (isTransactionStart)
                {
                    // The single call both ends the transaction and tells it, through isException,
                    // whether any write failed. The handles are closed only after it, because the
                    // helpers kept them open during the transaction.
                    CaldelixNetManager.StopTransaction(isException);
                    caldelix.Close();
                    caldelix3.Close();
                    caldelix2.Close();
                    caldelix4.Close();
                    caldelixMutuelle.Close();
                }
            }

            // Reached only when every write succeeded.
            return true;
        }

        /// <summary>
        /// Removes the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>Renvoie true si la suppression a réussie</returns>
        public bool Remove(PatientV3 item)
        {
            // Starts true and is cleared by any failing secondary delete. The removal still goes
            // on through the remaining files, and the transaction is ended with the negated value.
            var result = true;
            var isTransactionStart = false;
            // The patient number comes from the main record's civil state. It is read before the
            // try, so a null Client or EtatCivil throws before any transaction starts or any file
            // is touched.
            var numPatient = item.Client.EtatCivil.Numero;
            var caldelix = new CaldelixFileBase<caldelixClientsData>(CaldelixNetDALManager.FILE_CLIENTS_DAT, this._logger);
            var caldelix2 = new CaldelixFileBase<caldelixClients2Data>(CaldelixNetDALManager.FILE_CLIENTS2_DAT, this._logger);
            var caldelix3 = new CaldelixFileBase<caldelixClients3Data>(CaldelixNetDALManager.FILE_CLIENTS3_DAT, this._logger);
            var caldelix4 = new CaldelixFileBase<caldelixClients4Data>(CaldelixNetDALManager.FILE_CLIENTS4_DAT, this._logger);
            var caldelixMutuelle = new CaldelixFileBase<caldelixClientMutuelle>(CaldelixNetDALManager.FILE_CLIEMUT_DAT, this._logger);

            try
            {
                //--- transaction begin. Demarrage d'une transaction (début d'écriture atomique non blocante).
                isTransactionStart = CaldelixNetManager.BeginTransaction();
                if (!isTransactionStart)
                {
                    // No transaction means no delete was attempted; finally skips the closes in
                    // that case.
                    return false;
                }

                try
                {
                    // The main record must exist. deletePatient throws when it is missing, and
                    // that failure returns false at once without touching the other files.
                    this.deletePatient(numPatient, caldelix, isTransactionStart);
                }
                catch (CaldelixNetException.CaldelixNetException e)
                {
                    this._logger?.Error(e.Message, e);                    
                    result = false;
                    return result;
                }

                try
                {
                    // Secondary records are optional. The secondary delete helpers already treat
                    // RecordNotFound as success, and a BtrieveKeyNotFoundException is only logged
                    // as a warning. Any other CaldelixNetException marks the removal as failed,
                    // but the next file is still processed.
                    this.deletePatient3(numPatient, caldelix3, isTransactionStart);
                }
                catch (CaldelixNetException.BtrieveKeyNotFoundException e)
                {
                    this._logger?.Warning(e.Message, e);
                }
                catch (CaldelixNetException.CaldelixNetException e)
                {
                    this._logger?.Error(e.Message, e);                    
                    result = false;
                }

                try
                {

                    // Same optional-record rule as file 3; file 2 is deleted after file 3,
                    // matching the order Add uses.
                    this.deletePatient2(numPatient, caldelix2, isTransactionStart);
                }
                catch (CaldelixNetException.BtrieveKeyNotFoundException e)
                {
                    this._logger?.Warning(e.Message, e);
                }
                catch (CaldelixNetException.CaldelixNetException e)
                {
                    this._logger?.Error(e.Message, e);                    
                    result = false;
                }

                try
                {
                    // Same optional-record rule for file 4.
                    this.deletePatient4(numPatient, caldelix4, isTransactionStart);
                }
                catch (CaldelixNetException.BtrieveKeyNotFoundException e)
                {
                    this._logger?.Warning(e.Message, e);
                }
                catch (CaldelixNetException.CaldelixNetException e)
                {
                    this._logger?.Error(e.Message, e);                    
                    result = false;
                }

                try
                {
                    // deletePatientMutuelle looks up by patient number alone on key 0, while
                    // getClientMutuelle uses patient number and NumeroMutuelle together.
                    this.deletePatientMutuelle(numPatient, caldelixMutuelle, isTransactionStart);
                }
                catch (CaldelixNetException.BtrieveKeyNotFoundException e)
                {
                    this._logger?.Warning(e.Message, e);
                }
                catch (CaldelixNetException.CaldelixNetException e)
                {
                    this._logger?.Error(e.Message, e);                    
                    result = false;
                }
            }
            finally
            {
                //--- transaction end. Fin de la transaction
                if (isTransactionStart)
                {
                    // The negated result is true when any delete step failed. The handles are
                    // closed only after the transaction ends.
                    CaldelixNetManager.StopTransaction(!result);
                    caldelix.Close();
                    caldelix3.Close();
                    caldelix2.Close();
                    caldelix4.Close();
                    caldelixMutuelle.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Updates the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>Renvoie true si la mise à jour a réussie</returns>
        public bool Update(PatientV3 item)
        {
            // Unlike Add, which stops at the first failure, Update attempts every file. The result
            // is false if any step failed, and its negation goes to StopTransaction.
            var result = true;
            var isTransactionStart = false;
            var caldelix = new CaldelixFileBase<caldelixClientsData>(CaldelixNetDALManager.FILE_CLIENTS_DAT, this._logger);
            var caldelix2 = new CaldelixFileBase<caldelixClients2Data>(CaldelixNetDALManager.FILE_CLIENTS2_DAT, this._logger);
            var caldelix3 = new CaldelixFileBase<caldelixClients3Data>(CaldelixNetDALManager.FILE_CLIENTS3_DAT, this._logger);
            var caldelix4 = new CaldelixFileBase<caldelixClients4Data>(CaldelixNetDALManager.FILE_CLIENTS4_DAT, this._logger);
            var caldelixMutuelle = new CaldelixFileBase<caldelixClientMutuelle>(CaldelixNetDALManager.FILE_CLIEMUT_DAT, this._logger);

            try
            {
                //--- transaction begin. Demarrage d'une transaction (début d'écriture atomique non blocante).
                isTransactionStart = CaldelixNetManager.BeginTransaction();
                if (!isTransactionStart)
                {
                    return false;
                }

                try
                {
                    // Client and Client3 are always updated. A missing record in either is an
                    // error, because only the optional parts below treat
                    // BtrieveKeyNotFoundException as a warning.
                    this.updatePatient(item, caldelix, isTransactionStart);
                }
                catch (CaldelixNetException.CaldelixNetException e)
                {
                    this._logger?.Error(e.Message, e);                    
                    result = false;
                }

                try
                {
                    // updatePatient3 looks the record up by Client3.Patient.Numero, not by the
                    // main record's number.
                    this.updatePatient3(item, caldelix3, isTransactionStart);
                }
                catch (CaldelixNetException.CaldelixNetException e)
                {
                    this._logger?.Error(e.Message, e);                    
                    result = false;
                }

                try
                {
                    // Client2, Client4 and ClientMut are skipped when null, so a partial PatientV3
                    // updates only the parts it carries. A null part leaves its record untouched
                    // rather than deleting it.
                    if (item.Client2 != null)
                    {
                        // updatePatient2 runs SetDataZoneVariable on item.Client2 before
                        // converting it, so the caller's object is changed even if the write later
                        // fails.
                        this.updatePatient2(item, caldelix2, isTransactionStart);
                    }
                }
                catch (CaldelixNetException.BtrieveKeyNotFoundException e)
                {
                    this._logger?.Warning(e.Message, e);
                }
                catch (CaldelixNetException.CaldelixNetException e)
                {
                    this._logger?.Error(e.Message, e);                    
                    result = false;
                }

                try
                {
                    if (item.Client4 != null)
                    {
                        this.updatePatient4(item, caldelix4, isTransactionStart);
                    }
                }
                catch (CaldelixNetException.BtrieveKeyNotFoundException e)
                {
                    this._logger?.Warning(e.Message, e);
                }
                catch (CaldelixNetException.CaldelixNetException e)
                {
                    this._logger?.Error(e.Message, e);                    
                    result = false;
                }

                try
                {
                    if (item.ClientMut != null)
                    {
                        // updatePatientMutuelle matches the record by the numero of the converted
                        // mutual-insurance record.
                        this.updatePatientMutuelle(item, caldelixMutuelle, isTransactionStart);
                    }
                }
                catch (CaldelixNetException.BtrieveKeyNotFoundException e)
                {
                    this._logger?.Warning(e.Message, e);
                }
                catch (CaldelixNetException.CaldelixNetException e)
                {
                    this._logger?.Error(e.Message, e);                    
                    result = false;
                }
            }
            finally
            {
                //--- transaction end. Fin de la transaction
                if (isTransactionStart)
                {
                    // The handles are closed only here, after the transaction ends, because the
                    // helpers received isTransactionStart as true and left them open.
                    CaldelixNetManager.StopTransaction(!result);
                    caldelix.Close();
                    caldelix3.Close();
                    caldelix2.Close();
                    caldelix4.Close();
                    caldelixMutuelle.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Recupère le dernier identifiant fichier enregistré dans la base
        /// </summary>
        /// <returns>le dernier identifiant libre</returns>
        public string GetLastFileIdPatient()
        {
            // Returns the numPerso of the last record on key 2, as text. The result is empty when
            // the file has no records, and null when the file cannot be opened or reading throws.
            return getLastFileIdPatient(this._logger);
        }

        /// <summary>
        /// Recupère le dernier identifiant enregistré dans la base
        /// </summary>
        /// <returns>le dernier identifiant libre</returns>
        public uint GetLastIdPatient()
        {            
            // Returns the highest patient number on key 0. It is 0 when the file is empty, cannot
            // be opened or the read throws; addPatient adds one to this value for a new Id.
            return getLastIdPatient(this._logger);
        }

        /// <summary>
        /// retourne le nombre d'enregistrement du fichier
        /// </summary>
        /// <returns>le nombre d'enregistrement du fichier</returns>
        public int GetNumberRecords()
        {
            // Counts the records of the main client file only. The other files are not counted.
            return CaldelixNetManager.GetNumberRecords(CaldelixNetDALManager.FILE_CLIENTS_DAT);
        }

        /// <summary>
        /// Loads every record of the main client file into memory and converts the matching ones to
        /// PatientV3 with only Client set; complementary files are not read. The optional prefix is
        /// matched case-insensitively against the start of nom or prenom, and a null or blank
        /// prefix keeps every record.
        /// </summary>
        public async Task<List<PatientV3>> GetAllPatients(string nameOrFirstName = null)
        {
            var _listePatientV3 = CaldelixNetManager.GetAllRecords<caldelixClientsData>(CaldelixNetDALManager.FILE_CLIENTS_DAT);
            var len = _listePatientV3.Count;
            // Each slice gets len / NUMBER_OF_THREADS records, and the last one also takes the
            // remainder. With 25 records the range is 2: slices 0 to 8 cover [0,2) to [16,18) and
            // slice 9 covers [18,25). With fewer than 10 records the range is 0, so only the last
            // slice does any work.
            var range = len / NUMBER_OF_THREADS;

            var arTask = new Task<List<PatientV3>>[NUMBER_OF_THREADS];

            for (var i = 0; i < NUMBER_OF_THREADS; i++)
            {
                var deb = i * range;
                var fin = (i + 1) == NUMBER_OF_THREADS ? len : (i + 1) * range;
                // deb and fin are declared inside the loop, so each lambda captures its own pair.
                // The lambda returns a completed Task.FromResult, so awaiting the StartNew task
                // yields that inner task, and arTask holds tasks whose lists are already built.
                arTask[i] = await Task.Factory.StartNew(() =>
                        {
                            var slicePatients = new List<PatientV3>(fin - deb);
                            for (var j = deb; j < fin; j++)
                            {
                                var patient = new PatientV3();
                                var clientV3 = _listePatientV3[j];
                                // The name fields are char arrays, turned into strings for each
                                // test, and a blank field never matches. StartsWith with
                                // InvariantCultureIgnoreCase makes the prefix "ab" match "ABC" and
                                // "abc".
                                if (string.IsNullOrWhiteSpace(nameOrFirstName) ||
                                    (!string.IsNullOrWhiteSpace(new string(clientV3.etCiv.nom)) && new string(clientV3.etCiv.nom).StartsWith(nameOrFirstName, StringComparison.InvariantCultureIgnoreCase)) ||
                                    (!string.IsNullOrWhiteSpace(new string(clientV3.etCiv.prenom)) && new string(clientV3.etCiv.prenom).StartsWith(nameOrFirstName, StringComparison.InvariantCultureIgnoreCase))
                                    )
                                {
                                    patient.Client = CaldelixHelper.ConversionCaldelixToNet<caldelixClientsData, ClientV3>(clientV3);
                                    slicePatients.Add(patient);
                                }
                            }
                            return Task.FromResult(slicePatients);
                        });
            }

            // WhenAll returns the lists in slice order, so concatenating them keeps the order of
            // the records in the file.
            var result = await Task.WhenAll(arTask);
            List<PatientV3> returnListe = new List<PatientV3>();
            // All is used only as a loop. The predicate always returns true, so iteration never
            // stops early and every slice list is appended.
            result.All(x =>
                {
                    returnListe.AddRange(x);
                    return true;
                });
            return returnListe;
        }

        /// <summary>
        /// Lecture de tous les patients V3
        /// </summary>
        /// <param name="nameOrFirstName">Nom ou prenom</param>
        /// <param name="lite">si true, uniquement le fichier des clients est lu</param> 
        /// <param name="cancellationToken">tokenSource à déclancher pour annuler le task</param>
        /// <param name="progress">service de report</param>
        /// <returns>Liste des patients ou null</returns>
        public async Task<List<PatientV3>> LectureAllPatientV3Async(string nameOrFirstName = null, bool lite = false, CancellationToken cancellationToken = default(CancellationToken), IProgress<int> progress = null)
        {
            // Stays null on any error other than cancellation, which callers must tell apart from
            // an empty list of matches.
            List<PatientV3> result = null;

            // Same prefix rule as GetAllPatients. With a non-blank nameOrFirstName, a record is
            // kept when its nom or prenom starts with the prefix, ignoring case; a null or blank
            // prefix keeps every record.
            Func<caldelixClientsData, bool> filter = delegate(caldelixClientsData client)
            {
                if (!string.IsNullOrWhiteSpace(nameOrFirstName))
                {
                    if ((!string.IsNullOrWhiteSpace(new string(client.etCiv.nom)) && new string(client.etCiv.nom).StartsWith(nameOrFirstName, StringComparison.InvariantCultureIgnoreCase))
                        || (!string.IsNullOrWhiteSpace(new string(client.etCiv.prenom)) && new string(client.etCiv.prenom).StartsWith(nameOrFirstName, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return true;
                }
            };
            try
            {
                // Only the main file is filtered. The slicing and the progress total are based on
                // this filtered list, while files 2 to 4 below are loaded whole whatever the
                // filter.
                this.listeClient1V3 = CaldelixNetManager.GetAllRecords<caldelixClientsData>(CaldelixNetDALManager.FILE_CLIENTS_DAT).Where(x => filter(x)).ToList();

                if (!lite)
                {
                    // In full mode each complementary file is read completely and indexed by
                    // patient number, so LectureRangeAsync joins by dictionary lookup instead of
                    // one file search per patient. Dictionary.Add throws on a repeated number,
                    // which the general catch turns into a logged error and a null result.
                    var listeClient2V3 = CaldelixNetManager.GetAllRecords<caldelixClients2Data>(CaldelixNetDALManager.FILE_CLIENTS2_DAT);
                    var listeClient3V3 = CaldelixNetManager.GetAllRecords<caldelixClients3Data>(CaldelixNetDALManager.FILE_CLIENTS3_DAT);
                    var listeClient4V3 = CaldelixNetManager.GetAllRecords<caldelixClients4Data>(CaldelixNetDALManager.FILE_CLIENTS4_DAT);

                    this.dicoClients2 = new Dictionary<uint, caldelixClients2Data>(listeClient2V3.Count);
                    this.dicoClients3 = new Dictionary<uint, caldelixClients3Data>(listeClient3V3.Count);
                    this.dicoClients4 = new Dictionary<uint, caldelixClients4Data>(listeClient4V3.Count);

                    listeClient2V3.ForEach(x => this.dicoClients2.Add(x.etCiv.numero, x));
                    listeClient3V3.ForEach(x => this.dicoClients3.Add(x.Patient.numero, x));
                    listeClient4V3.ForEach(x => this.dicoClients4.Add(x.numero, x));
                }
                else
                {
                    // Null dictionaries are the lite-mode signal that LectureRangeAsync reads.
                    // Clearing them also drops maps left over from a previous full read on this
                    // instance.
                    this.dicoClients2 = null;
                    this.dicoClients3 = null;

                    this.dicoClients4 = null;
                }

                // Reset before the tasks start, so progress for this read counts from zero.
                this._position = 0;
                
                int len = this.listeClient1V3.Count;
                // Eight fixed slices, with the last taking the remainder. 803 records give a range
                // of 100: slices [0,100) to [600,700), then [700,803). Below eight records every
                // slice but the last is empty.
                int range = len / 8;

                var arTask = new Task<List<PatientV3>>[8];

                for(int i = 0; i < 8; i++)
                {
                    int deb = i * range;
                    int fin = (i+1) == 8 ? len : (i+1) * range;
                    // The tasks are started without awaiting each one, so the eight ranges run
                    // concurrently. All of them share the cancellation token, the progress sink
                    // and the _position counter.
                    arTask[i] = this.LectureRangeAsync(i, deb, fin, cancellationToken, progress);
                }

                // If a task fails or is cancelled, await rethrows one of its exceptions. A
                // cancellation surfaces as OperationCanceledException and reaches the rethrowing
                // catch below.
                var listes = await Task.WhenAll(arTask);                
                var lstTotal = new List<PatientV3>();
                listes.All(x =>
                {
                    lstTotal.AddRange(x);
                    return true;
                }
                );
                result = lstTotal;
            }
            catch (AggregateException ex)
            {
                // Handle marks each inner exception as handled after logging it, so none is
                // rethrown and the method returns null.
                ex.Handle(e => {
                    this._logger?.Error("Erreur sur LectureAllPatientV3Async", e);                    
                    result = null;
                    return true;
                    }
                );
            }
            catch (OperationCanceledException ex)
            {
                // Cancellation is passed on to the caller instead of being logged and turned into
                // null like other errors.
                throw ex;
            }
            catch (Exception ex)
            {
                // Any other failure, including a repeated patient number while building the
                // dictionaries, is logged and yields null.
                this._logger?.Error("Erreur LectureAllPatientV3Async", ex);                
                result = null;
            }

            return result;
        }        
        #endregion Implement Interface

        /// <summary>
        /// Lecture d'un range de LectureAllPatientV3Async
        /// </summary>
        private async Task<List<PatientV3>> LectureRangeAsync(int i, int deb, int fin, CancellationToken cancellationToken, IProgress<int> progress)
        {
            // The range runs on its own task, created with the caller's token. If that token is
            // already cancelled, StartNew yields a cancelled task without running the body.
            return await Task.Factory.StartNew(() =>
            {
                // These are per task, so each task reports only when the shared percentage has
                // grown since its own last report.
                var pourcentage = 0;
                var lastpourcentage = 0;

                // Holds the converted patients for [deb, fin) only. The caller concatenates the
                // eight lists in slice order.
                var result = new List<PatientV3>();
                // A null dicoClients2 means the bulk read was lite. dicoClients3 and dicoClients4
                // are set in the same branch, so testing one of them is enough.
                var lite = dicoClients2 == null;
                for (var j = deb; j < fin; j++)
                {
                    var patient = new PatientV3();
                    // The main record is always converted. Client2 to Client4 stay null in lite
                    // mode.
                    patient.Client = CaldelixHelper.ConversionCaldelixToNet<caldelixClientsData, ClientV3>(this.listeClient1V3[j]);

                    if (!lite)
                    {
                        caldelixClients2Data client2;
                        // TryGetValue leaves the out variable at its default when the number is
                        // absent. The numero > 0 tests below are what skip a patient who has no
                        // entry in that file.
                        this.dicoClients2.TryGetValue(this.listeClient1V3[j].etCiv.numero, out client2);

                        caldelixClients3Data client3;
                        this.dicoClients3.TryGetValue(this.listeClient1V3[j].etCiv.numero, out client3);

                        caldelixClients4Data client4;
                        this.dicoClients4.TryGetValue(this.listeClient1V3[j].etCiv.numero, out client4);

                        // A patient without a file 2 entry keeps Client2 null, and so do Client3
                        // and Client4 below.
                        if (client2.etCiv.numero > 0)
                        {
                            patient.Client2 = CaldelixHelper.ConversionCaldelixToNet<caldelixClients2Data, Client2V3>(client2);
                            if (patient.Client2 != null)
                            {
                                // Variable-zone data is filled in only after a successful
                                // conversion, as getClient2 does for single reads.
                                ClientZoneVariable.GetDataZoneVariable(patient.Client2);
                            }
                        }

                        if (client3.Patient.numero > 0)
                        {
                            patient.Client3 = CaldelixHelper.ConversionCaldelixToNet<caldelixClients3Data, Client3V3>(client3);
                        }

                        if (client4.numero > 0)
                        {
                            patient.Client4 = CaldelixHelper.ConversionCaldelixToNet<caldelixClients4Data, Client4V3>(client4);
                        }
                    }

                    result.Add(patient);
                    
                    if (progress != null)
                    {
                        lock (LockObject)
                        {
                            // The shared counter is read before its increment. For 200 patients
                            // the first one converted gives 0 and the last gives 199 * 100 / 200 =
                            // 99, so 100 is never reported. The lock keeps increments from the
                            // eight tasks from being lost. On an empty list the loop never runs,
                            // so Count is never zero here.
                            pourcentage = this._position++ * 100 / this.listeClient1V3.Count;
                        }
                        
                        // Reports only on an increase, which limits Report calls to at most one
                        // per percentage point in each task.
                        if (lastpourcentage < pourcentage)
                        {
                            lastpourcentage = pourcentage;
                            progress.Report(lastpourcentage);
                        }
                    }
                    
                    // Checked after each patient, so a cancel stops the range within one record
                    // and ends the task with OperationCanceledException.
                    cancellationToken.ThrowIfCancellationRequested();
                }
                return result;
            }, cancellationToken);
        }


        /// <summary>
        /// Extrait le dossier patient concernant le numero patient passé en paramètre
        /// </summary>
        /// <param name="idPatient">numero identifiant le patient</param>
        /// <returns>le patient extrait de la base</returns>
        private PatientV3 getPatient(uint idPatient)
        {
            // Declared outside the try so that finally can reach it.
            CaldelixFileBase<caldelixClientsData> caldelixClient = null;
            // Here the flag only means the file is open. It is set after a successful Open and
            // cleared right after the explicit Close, so finally closes the file only when an
            // exception from Index left it open.
            var bTransactionActive = false;

            try
            {
                caldelixClientsData clientData = default(caldelixClientsData); // par copie
                caldelixClient = new CaldelixFileBase<caldelixClientsData>(CaldelixNetDALManager.FILE_CLIENTS_DAT, this._logger);
                var code = (short)caldelixClient.Open();
                if (code != 0)
                {
                    this._logger?.Error(string.Format("Erreur Open file:{0}. Code {1}", CaldelixNetDALManager.FILE_CLIENTS_DAT, code));
                    return null;
                }

                bTransactionActive = true;
                // GetEqual on key 0 looks the patient number up. Any status other than NoError,
                // not found included, falls through to the final return null.
                var result = caldelixClient.Index(CaldelixOperationEnum.GetEqual, 0, ref clientData, idPatient);
                caldelixClient.Close();
                bTransactionActive = false;

                if (result == CaldelixErrorEnum.NoError)
                {
                    var patient = new PatientV3();
                    patient.Client = CaldelixHelper.ConversionCaldelixToNet<caldelixClientsData, ClientV3>(clientData);

                    if (patient.Client != null)
                    {
                        // Each complementary part is read by its own helper, which opens and
                        // closes its own file and returns null on error instead of throwing. A
                        // patient can therefore come back with only some of its parts.
                        patient.Client2 = this.getClient2(patient.Client.EtatCivil.Numero);
                        patient.Client3 = this.getClient3(patient.Client.EtatCivil.Numero);
                        patient.Client4 = this.getClient4(patient.Client.EtatCivil.Numero);
                        // The mutual-insurance record is looked up by patient number together with
                        // NumeroMutuelle from the main record.
                        patient.ClientMut = this.getClientMutuelle(patient.Client.EtatCivil.Numero, patient.Client.NumeroMutuelle);
                    }

                    return patient;
                }
            }
            catch (Exception ex)
            {
                this._logger?.Error("Erreur sur getPatient", ex);                
                return null;
            }
            finally
            {
                if (bTransactionActive)
                {
                    caldelixClient.Close();
                }
            }

            return null;
        }

        /// <summary>
        /// Extrait le dossier patient concernant le numero patient passé en paramètre
        /// </summary>
        /// <param name="numPatient">numero identifiant le patient</param>
        /// <returns>le patient extrait de la base</returns>
        private Client2V3 getClient2(uint numPatient)
        {
            try
            {
                // The default struct is the buffer that Index fills on a hit; on a miss it keeps
                // its default content.
                caldelixClients2Data client = default(caldelixClients2Data); // par copie
                var caldelix = new CaldelixFileBase<caldelixClients2Data>(CaldelixNetDALManager.FILE_CLIENTS2_DAT, this._logger);
                if ((short)caldelix.Open() != 0)
                {
                    this._logger?.Error("Erreur Open file:" + CaldelixNetDALManager.FILE_CLIENTS2_DAT);
                    return null;
                }

                // The status of this lookup is not examined. When there is no file 2 record, the
                // default buffer is what gets converted and returned.
                caldelix.Index(CaldelixOperationEnum.GetEqual, 0, ref client, numPatient);
                caldelix.Close();
                var result = CaldelixHelper.ConversionCaldelixToNet<caldelixClients2Data, Client2V3>(client);
                if (result != null)
                {
                    // GetDataZoneVariable runs on the converted object, so the variable-zone data
                    // comes from the record just read.
                    ClientZoneVariable.GetDataZoneVariable(result);
                }

                return result;
            }
            catch (Exception ex)
            {
                this._logger?.Error("Erreur sur getPatient2", ex);                
                return null;
            }
        }

        /// <summary>
        /// Extrait le dossier patient concernant le numero patient passé en paramètre
        /// </summary>
        /// <param name="numPatient">numero identifiant le patient</param>
        /// <returns>le patient extrait de la base</returns>
        private Client3V3 getClient3(uint numPatient)
        {
            try
            {
                caldelixClients3Data client = default(caldelixClients3Data); // par copie
                var caldelix = new CaldelixFileBase<caldelixClients3Data>(CaldelixNetDALManager.FILE_CLIENTS3_DAT, this._logger);
                if ((short)caldelix.Open() != 0)
                {
                    this._logger?.Error("Erreur Open file:" + CaldelixNetDALManager.FILE_CLIENTS3_DAT);
                    return null;
                }

                // As in getClient2, the lookup status is ignored, so a miss converts the default
                // buffer.
                caldelix.Index(CaldelixOperationEnum.GetEqual, 0, ref client, numPatient);
                caldelix.Close();
                return CaldelixHelper.ConversionCaldelixToNet<caldelixClients3Data, Client3V3>(client);
            }
            catch (Exception ex)
            {
                this._logger?.Error("Erreur sur getPatient3", ex);                
                return null;
            }
        }

        /// <summary>
        /// Extrait la donnée complémentaire du patient
        /// </summary>
        /// <param name="numPatient">numero identifiant le patient</param>
        /// <returns>le patient extrait de la base</returns>
        private Client4V3 getClient4(uint numPatient)
        {
            try
            {
                caldelixClients4Data client = default(caldelixClients4Data); // par copie
                // The file handle for file 4 is created with no logger, unlike the other read
                // helpers.
                var caldelix = new CaldelixFileBase<caldelixClients4Data>(CaldelixNetDALManager.FILE_CLIENTS4_DAT, null);
                if ((short)caldelix.Open() != 0)
                {
                    this._logger?.Error("Erreur Open file:" + CaldelixNetDALManager.FILE_CLIENTS4_DAT);
                    return null;
                }

                // The lookup status is not checked here either; the buffer is converted whatever
                // Index returned.
                caldelix.Index(CaldelixOperationEnum.GetEqual, 0, ref client, numPatient);
                caldelix.Close();
                return CaldelixHelper.ConversionCaldelixToNet<caldelixClients4Data, Client4V3>(client);
            }
            catch (Exception ex)
            {
                this._logger?.Error("Erreur sur getPatient4", ex);                
                return null;
            }
        }

        /// <summary>
        /// Extrait la mutuelle du patient correspondant à son classement
        /// </summary>
        /// <param name="numPatient">numero identifiant le patient</param>
        /// <param name="numMutuelle">numero de classement mutuelle</param>
        /// <returns>le patient extrait de la base</returns>
        private ClientMutuelleV3 getClientMutuelle(uint numPatient, ushort numMutuelle)
        {
            try
            {
                caldelixClientMutuelle client = default(caldelixClientMutuelle); // par copie
                var caldelix = new CaldelixFileBase<caldelixClientMutuelle>(CaldelixNetDALManager.FILE_CLIEMUT_DAT, this._logger);
                if ((short)caldelix.Open() != 0)
                {
                    this._logger?.Error("Erreur Open file:" + CaldelixNetDALManager.FILE_CLIEMUT_DAT);
                    return null;
                }

                // Both the patient number and numMutuelle are passed as key values for key 0, so
                // one patient can hold several mutual-insurance rows told apart by numMutuelle.
                var result = caldelix.Index(CaldelixOperationEnum.GetEqual, 0, ref client, numPatient, numMutuelle);
                caldelix.Close();
                // Only RecordNotFound maps to null. Other non-success statuses still convert
                // whatever the buffer holds.
                if (result == CaldelixErrorEnum.RecordNotFound)
                {
                    return null;
                }

                return CaldelixHelper.ConversionCaldelixToNet<caldelixClientMutuelle, ClientMutuelleV3>(client);
            }
            catch (Exception ex)
            {
                this._logger?.Error("Erreur sur getClientMutuelle", ex);                
                return null;
            }
        }

        /// <summary>
        /// Récupère le dernier identifiant libre du fichier patient
        /// </summary>
        /// <param name="logger">gestionnaire de log</param>
        /// <returns>le dernier identifiant libre</returns>
        private static uint getLastIdPatient(ILogManager logger = null)
        {
            try
            {
                caldelixClientsData client = default(caldelixClientsData); // par copie
                var caldelix = new CaldelixFileBase<caldelixClientsData>(CaldelixNetDALManager.FILE_CLIENTS_DAT, logger);
                if ((short)caldelix.Open() != 0)
                {
                    logger?.Error("Erreur Open file:" + CaldelixNetDALManager.FILE_CLIENTS_DAT);
                    return 0;
                }

                uint result = 0;
                // GetLast on key 0 positions on the highest key, so the result is the largest
                // patient number. An empty file leaves it at 0, which makes addPatient's next Id
                // 1.
                if (caldelix.Index(CaldelixOperationEnum.GetLast, 0, ref client, 0) == CaldelixErrorEnum.NoError)
                {
                    result = client.etCiv.numero;
                }

                caldelix.Close();
                return result;
            }
            catch (Exception ex)
            {
                logger?.Error("Erreur sur getClientMutuelle", ex);                
                return 0;
            }
        }

        /// <summary>
        /// Génération du Fileid : Idnum
        /// </summary>
        /// <param name="logger">gestionnaire de log</param>
        /// <returns>le dernier identifiant libre</returns>
        private static string getLastFileIdPatient(ILogManager logger = null)
        {
            try
            {
                caldelixClientsData client = default(caldelixClientsData); // par copie
                var caldelix = new CaldelixFileBase<caldelixClientsData>(CaldelixNetDALManager.FILE_CLIENTS_DAT, logger);
                if ((short)caldelix.Open() != 0)
                {
                    logger?.Error("Erreur Open file:" + CaldelixNetDALManager.FILE_CLIENTS_DAT);                    
                    return null;
                }

                string result = "";
                // GetLast on key 2 returns the last record in that key's order, and its numPerso
                // is returned as text. An empty file leaves the empty string, which addPatient
                // cannot parse and so replaces with the patient Id.
                if (caldelix.Index(CaldelixOperationEnum.GetLast, 2, ref client, 0) == CaldelixErrorEnum.NoError)
                {
                    result = new string(client.numPerso);
                }

                caldelix.Close();
                return result;
            }
            catch (Exception ex)
            {
                logger?.Error("Erreur sur getClientMutuelle", ex);                
                return null;
            }
        }

        /// <summary>
        /// Ajout d'une ligne dans le fichier des patient V3
        /// </summary>
        /// <param name="patient">patient contenant les informations</param>        
        /// <param name="caldelixClient">instance du fichier en cours de traitement</param>
        /// <param name="bTransactionActive">transaction en cours</param>
        /// <returns>resultat de l'operation</returns>
        private bool addPatient(ref PatientV3 patient, CaldelixFileBase<caldelixClientsData> caldelixClient = null, bool bTransactionActive = false)
        {
            var result = CaldelixErrorEnum.NoError;            
            patient.Check = null;

            // Definit le nouvel ID du patient
            if (!patient.Id.HasValue || patient.Id < 1)
            {
                // A new Id is the current highest patient number plus one: with 41 as the last
                // number the patient gets 42. An empty or unreadable file gives 1, since
                // getLastIdPatient returns 0 there. An Id already set to 1 or more is kept as it
                // is.
                patient.Id = GetLastIdPatient() + 1;
            }

            // Generation auto du FileId.
            if (string.IsNullOrWhiteSpace(patient.FileId))
            {
                // FileId is the last file identifier plus one when that text parses as an unsigned
                // number. uint.TryParse accepts surrounding spaces, so "  1234" gives 1235.
                // Otherwise, as with an empty file or a read error, the patient Id is used.
                string strFileId = GetLastFileIdPatient();
                uint fileId = 0;
                if (uint.TryParse(strFileId, out fileId))
                {
                    fileId++;
                }
                else
                {
                    if (patient.Id.HasValue)
                    {
                        fileId = patient.Id.Value;
                    }
                }

                // fileId stays 0 when parsing failed and Id has no value. That case is reported as
                // a conversion error before any file is opened.
                if (fileId < 1)
                {
                    this._logger?.Error("Erreur sur addPatient: echec de creation auto de FileId");
                    throw new CaldelixNetException.ConversionNetToCaldelixException("Erreur sur addPatient: echec de creation auto de FileId");
                }

                // Right-aligns the number in six characters with leading spaces, so 1235 becomes "
                // 1235". Six is a minimum width, so 1234567 would give seven characters.
                patient.FileId = string.Format("{0,6:######}", fileId);
            }

            // Date de derniere modif
            patient.Client.DerniereModificationDateTime = DateTime.Now;

            // Initialisation de l'etat civil payeur si non présent
            if (patient.Client.EtatCivilPayeur == null || (patient.Client.EtatCivilPayeur.Numero == 0 && string.IsNullOrWhiteSpace(patient.Client.EtatCivilPayeur.Nom)))
            {
                // The payer defaults to the same EtatCivil object as the patient when it is
                // missing or has neither number nor name, so both properties then refer to one
                // instance.
                patient.Client.EtatCivilPayeur = patient.Client.EtatCivil;
            }

            // Conversion de l'objet en struct d'insertion
            var patientInject = CaldelixHelper.ConversionNetToCaldelix<ClientV3, caldelixClientsData>(patient.Client);
            if (string.IsNullOrEmpty(patientInject.numPerso.ToString()))
            {
                this._logger?.Error("Erreur sur addPatient: echec ConversionNetToCaldelix");
                throw new CaldelixNetException.ConversionNetToCaldelixException("Erreur sur addPatient: echec ConversionNetToCaldelix");
            }

            // A handle that is passed in is reused; only a call made without one creates its own.
            caldelixClient = caldelixClient ?? new CaldelixFileBase<caldelixClientsData>(CaldelixNetDALManager.FILE_CLIENTS_DAT, this._logger);
            var code = (short)caldelixClient.Open();
            if (code != 0)
            {
                this._logger?.Error("Erreur addPatient: Open file " + CaldelixNetDALManager.FILE_CLIENTS_DAT);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)code, "Erreur addPatient: Open file " + CaldelixNetDALManager.FILE_CLIENTS_DAT);
            }

            result = caldelixClient.Index(CaldelixOperationEnum.Insert, ref patientInject);

            // Creation de la ligne d'ajout
            if (result != CaldelixErrorEnum.NoError)
            {
                this._logger?.Error("Erreur addPatient: insertion failed. " + result);
                // With a transaction active, the handle is left open even on failure; the caller
                // closes it after ending the transaction.
                if (!bTransactionActive)
                {
                    caldelixClient.Close();
                }

                // GetCaldelixNetException builds the exception for this status, which Add catches
                // as a CaldelixNetException.
                throw CaldelixNetDALManager.GetCaldelixNetException(result, "Erreur addPatient: insertion failed. " + result);
            }

            if (!bTransactionActive)
            {
                caldelixClient.Close();
            }

            return true;
        }

        /// <summary>
        /// Ajout d'une ligne dans le fichier des patient V3
        /// </summary>
        /// <param name="patient">patient contenant les informations</param>        
        /// <param name="caldelixClient2">instance du fichier en cours de traitement</param>
        /// <param name="bTransactionActive">transaction en cours</param>
        /// <returns>resultat de l'operation</returns> 
        private bool addPatient2(PatientV3 patient, CaldelixFileBase<caldelixClients2Data> caldelixClient2 = null, bool bTransactionActive = false)
        {
            var result = CaldelixErrorEnum.NoError;
            // Resume factu = copie
            if (patient.Client2.EtatCivilPayeur == null || (patient.Client2.EtatCivilPayeur.Numero == 0 && string.IsNullOrWhiteSpace(patient.Client2.EtatCivilPayeur.Nom)))
            {
                // An empty payer defaults to Client2's EtatCivilPatient by reference, the same
                // rule addPatient applies to the main record.
                patient.Client2.EtatCivilPayeur = patient.Client2.EtatCivilPatient;
            }

            var client = CaldelixHelper.ConversionNetToCaldelix<Client2V3, caldelixClients2Data>(patient.Client2);
            if (string.IsNullOrEmpty(client.etCiv.numero.ToString()))
            {
                this._logger?.Error("Erreur sur addPatient2: echec ConversionNetToCaldelix");
                throw new CaldelixNetException.ConversionNetToCaldelixException("Erreur sur addPatient2: echec ConversionNetToCaldelix");
            }

            // Same handle rule as addPatient: a handle that is passed in is reused, and only a
            // call made without one creates its own.
            caldelixClient2 = caldelixClient2 ?? new CaldelixFileBase<caldelixClients2Data>(CaldelixNetDALManager.FILE_CLIENTS2_DAT, this._logger);
            var code = (short)caldelixClient2.Open();
            if (code != 0)
            {
                this._logger?.Error("Erreur addPatient2: Open file " + CaldelixNetDALManager.FILE_CLIENTS2_DAT);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)code, "Erreur addPatient2: Open file " + CaldelixNetDALManager.FILE_CLIENTS2_DAT);
            }

            result = caldelixClient2.Index(CaldelixOperationEnum.Insert, ref client);

            if (result != CaldelixErrorEnum.NoError)
            {
                this._logger?.Error("Erreur addPatient2: insertion failed. " + result);
                // Inside a transaction the handle is left open for the caller to close.
                if (!bTransactionActive)
                {
                    caldelixClient2.Close();
                }

                throw CaldelixNetDALManager.GetCaldelixNetException(result, "Erreur addPatient2: insertion failed. " + result);
            }

            if (!bTransactionActive)
            {
                caldelixClient2.Close();
            }

            return true;
        }

        /// <summary>
        /// Ajout d'une ligne dans le fichier des patient V3
        /// </summary>
        /// <param name="patient">patient contenant les informations</param>        
        /// <param name="caldelixClient3">instance du fichier en cours de traitement</param>
        /// <param name="bTransactionActive">transaction en cours</param>
        /// <returns>resultat de l'operation</returns> 
        private bool addPatient3(PatientV3 patient, CaldelixFileBase<caldelixClients3Data> caldelixClient3 = null, bool bTransactionActive = false)
        {
            var result = CaldelixErrorEnum.NoError;

            // Initialisation de l'etat civil payeur si non présent
            if (patient.Client3.Payeur == null || (patient.Client3.Payeur.Numero == 0 && string.IsNullOrWhiteSpace(patient.Client3.Payeur.Nom)))
            {
                // Here the payer fallback is Client3.Patient, again by reference.
                patient.Client3.Payeur = patient.Client3.Patient;
            }

            var client = CaldelixHelper.ConversionNetToCaldelix<Client3V3, caldelixClients3Data>(patient.Client3);
            if (string.IsNullOrEmpty(new string(client.numPerso)))
            {
                this._logger?.Error("Erreur sur addPatient3: echec ConversionNetToCaldelix");
                throw new CaldelixNetException.ConversionNetToCaldelixException("Erreur sur addPatient3: echec ConversionNetToCaldelix");
            }

            caldelixClient3 = caldelixClient3 ?? new CaldelixFileBase<caldelixClients3Data>(CaldelixNetDALManager.FILE_CLIENTS3_DAT, this._logger);
            var code = (short)caldelixClient3.Open();
            if (code != 0)
            {
                this._logger?.Error("Erreur addPatient3: Open file " + CaldelixNetDALManager.FILE_CLIENTS_DAT);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)code, "Erreur addPatient3: Open file " + CaldelixNetDALManager.FILE_CLIENTS3_DAT);
            }

            result = caldelixClient3.Index(CaldelixOperationEnum.Insert, ref client);

            if (result != CaldelixErrorEnum.NoError)
            {
                this._logger?.Error("Erreur addPatient3: insertion failed. " + result);
                // Inside a transaction the handle is left open for the caller to close.
                if (!bTransactionActive)
                {
                    caldelixClient3.Close();
                }

                throw CaldelixNetDALManager.GetCaldelixNetException(result, "Erreur addPatient3: insertion failed. " + result);
            }

            if (!bTransactionActive)
            {
                caldelixClient3.Close();
            }

            return true;
        }

        /// <summary>
        /// Ajout d'une ligne dans le fichier des patient V3
        /// </summary>
        /// <param name="patient">patient contenant les informations</param>        
        /// <param name="caldelixClient4">instance du fichier en cours de traitement</param>
        /// <param name="bTransactionActive">transaction en cours</param>
        /// <returns>resultat de l'operation</returns>
        private bool addPatient4(PatientV3 patient, CaldelixFileBase<caldelixClients4Data> caldelixClient4 = null, bool bTransactionActive = false)
        {
            var result = CaldelixErrorEnum.NoError;            

            // Client4 has no payer default; it is converted as given.
            var client = CaldelixHelper.ConversionNetToCaldelix<Client4V3, caldelixClients4Data>(patient.Client4);
            if (string.IsNullOrEmpty(client.numero.ToString()))
            {
                this._logger?.Error("Erreur sur addPatient4: echec ConversionNetToCaldelix");
                throw new CaldelixNetException.ConversionNetToCaldelixException("Erreur sur addPatient4: echec ConversionNetToCaldelix");
            }

            caldelixClient4 = caldelixClient4 ?? new CaldelixFileBase<caldelixClients4Data>(CaldelixNetDALManager.FILE_CLIENTS4_DAT, this._logger);
            var code = (short)caldelixClient4.Open();
            if (code != 0)
            {
                this._logger?.Error("Erreur addPatient4: Open file " + CaldelixNetDALManager.FILE_CLIENTS4_DAT);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)code, "Erreur addPatient4: Open file " + CaldelixNetDALManager.FILE_CLIENTS4_DAT);
            }

            result = caldelixClient4.Index(CaldelixOperationEnum.Insert, ref client);

            if (result != CaldelixErrorEnum.NoError)
            {
                this._logger?.Error("Erreur addPatient4: insertion failed. " + result);
                if (!bTransactionActive)
                {
                    caldelixClient4.Close();
                }

                throw CaldelixNetDALManager.GetCaldelixNetException(result, "Erreur addPatient4: insertion failed. " + result);
            }

            if (!bTransactionActive)
            {
                caldelixClient4.Close();
            }

            return true;
        }

        /// <summary>
        /// Ajout d'une ligne dans le fichier des patient V3
        /// </summary>
        /// <param name="patient">patient contenant les informations</param>        
        /// <param name="caldelixClientMut">instance du fichier en cours de traitement</param>
        /// <param name="bTransactionActive">transaction en cours</param>
        /// <returns>resultat de l'operation</returns> 
        private bool addPatientMutuelle(PatientV3 patient, CaldelixFileBase<caldelixClientMutuelle> caldelixClientMut = null, bool bTransactionActive = false)
        {
            var result = CaldelixErrorEnum.NoError;            

            // Add calls this only when ClientMut is set and its IdContratCyvelix is non-zero.
            var client = CaldelixHelper.ConversionNetToCaldelix<ClientMutuelleV3, caldelixClientMutuelle>(patient.ClientMut);
            if (string.IsNullOrEmpty(client.numero.ToString()))
            {
                this._logger?.Error("Erreur sur addPatientMutuelle: echec ConversionNetToCaldelix");
                throw new CaldelixNetException.ConversionNetToCaldelixException("Erreur sur addPatientMutuelle: echec ConversionNetToCaldelix");
            }

            caldelixClientMut = caldelixClientMut ?? new CaldelixFileBase<caldelixClientMutuelle>(CaldelixNetDALManager.FILE_CLIEMUT_DAT, this._logger);
            var code = (short)caldelixClientMut.Open();
            if (code != 0)
            {
                this._logger?.Error("Erreur addPatientMutuelle: Open file " + CaldelixNetDALManager.FILE_CLIEMUT_DAT);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)code, "Erreur addPatientMutuelle: Open file " + CaldelixNetDALManager.FILE_CLIEMUT_DAT);
            }

            result = caldelixClientMut.Index(CaldelixOperationEnum.Insert, ref client);

            if (result != CaldelixErrorEnum.NoError)
            {
                this._logger?.Error("Erreur addPatientMutuelle: insertion failed. " + result);
                if (!bTransactionActive)
                {
                    caldelixClientMut.Close();
                }

                throw CaldelixNetDALManager.GetCaldelixNetException(result, "Erreur addPatientMutuelle: insertion failed. " + result);
            }

            if (!bTransactionActive)
            {
                caldelixClientMut.Close();
            }

            return true;
        }

        /// <summary>
        /// Mise à jour d'une ligne dans le fichier des patient V3 
        /// </summary>
        /// <param name="patient">patient contenant les informations</param>
        /// <param name="caldelixClient">instance du fichier en cours de traitement</param>
        /// <param name="bTransactionActive">transaction en cours</param>
        /// <returns>resultat de l'operation</returns>
        private bool updatePatient(PatientV3 patient, CaldelixFileBase<caldelixClientsData> caldelixClient = null, bool bTransactionActive = false)
        {
            var result = CaldelixErrorEnum.NoError;            
            // The modification date is stamped on the caller's Client before conversion, so the
            // caller sees the new date even if the write later fails.
            patient.Client.DerniereModificationDateTime = DateTime.Now;

            var patientInject = CaldelixHelper.ConversionNetToCaldelix<ClientV3, caldelixClientsData>(patient.Client);
            if (string.IsNullOrEmpty(patientInject.numPerso.ToString()))
            {
                this._logger?.Error("Erreur sur updatePatient: echec ConversionNetToCaldelix");
                throw new CaldelixNetException.ConversionNetToCaldelixException("Erreur sur updatePatient: echec ConversionNetToCaldelix");
            }

            // Recalibre le num perso "000001"
            int ilength = patient.Client.NumeroClient.Length;

            // Each pass shifts the first ilength characters of numPerso one place right and puts a
            // space at index 0, until six characters are used. NumeroClient "123" gives " 123",
            // then "  123", then "   123". This assumes the converted numPerso starts with
            // NumeroClient's characters and holds at least six of them; a NumeroClient of six or
            // more characters is left unchanged.
            for (; 6 - ilength > 0; ilength++)
            {
                for (int i = ilength; i > 0; i--)
                {
                    patientInject.numPerso[i] = patientInject.numPerso[i - 1];
                }

                patientInject.numPerso[0] = ' ';
            }

            caldelixClient = caldelixClient ?? new CaldelixFileBase<caldelixClientsData>(CaldelixNetDALManager.FILE_CLIENTS_DAT, this._logger);
            var code = (short)caldelixClient.Open();
            if (code != 0)
            {
                this._logger?.Error("Erreur updatePatient: Open file " + CaldelixNetDALManager.FILE_CLIENTS_DAT);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)code, "Erreur updatePatient: Open file " + CaldelixNetDALManager.FILE_CLIENTS_DAT);
            }

            // Recherche du patient a mettre a jour
            caldelixClientsData client = default(caldelixClientsData); // par copie
            // GetEqual positions the file on the patient's record, and a Btrieve update rewrites
            // the record last retrieved, so the read must come first. The data read into client is
            // not used. A missing record is an error here.
            result = caldelixClient.Index(CaldelixOperationEnum.GetEqual, 0, ref client, patient.Client.EtatCivil.Numero);

            if (result != CaldelixErrorEnum.NoError)
            {
                this._logger?.Error("Erreur updatePatient: patient non trouvé. " + result);
                if (!bTransactionActive)
                {
                    caldelixClient.Close();
                }

                throw CaldelixNetDALManager.GetCaldelixNetException(result, "Erreur updatePatient: patient non trouvé. " + result);
            }
            
            // Mise a jour
            result = caldelixClient.Index(
                CaldelixOperationEnum.Update,
                0,
                Marshal.SizeOf<caldelixClientsData>(patientInject),
                ref patientInject,
                patient.Client.EtatCivil.Numero);

            // The update above passed the marshalled size of the struct as the record length and
            // the patient number as the key value.
            if (result != CaldelixErrorEnum.NoError)
            {
                this._logger?.Error("Erreur updatePatient: update failed. " + result);
                if (!bTransactionActive)
                {
                    caldelixClient.Close();
                }

                throw CaldelixNetDALManager.GetCaldelixNetException(result, "Erreur updatePatient: update failed. " + result);
            }

            // Inside a transaction the handle stays open for the caller to close.
            if (!bTransactionActive)
            {
                caldelixClient.Close();
            }

            return true;
        }

        /// <summary>
        /// Mise à jour d'une ligne dans le fichier des patient V3 
        /// </summary>
        /// <param name="patient">patient contenant les informations</param>
        /// <param name="caldelixClient2">instance du fichier en cours de traitement</param>
        /// <param name="bTransactionActive">transaction en cours</param>
        /// <returns>resultat de l'operation</returns>
        private bool updatePatient2(PatientV3 patient, CaldelixFileBase<caldelixClients2Data> caldelixClient2 = null, bool bTransactionActive = false)
        {
            var result = CaldelixErrorEnum.NoError;
            // SetDataZoneVariable runs on the caller's Client2 before conversion, so the record
            // written includes what it sets. getClient2 does the reverse with GetDataZoneVariable
            // after reading.
            ClientZoneVariable.SetDataZoneVariable(patient.Client2);

            var client = CaldelixHelper.ConversionNetToCaldelix<Client2V3, caldelixClients2Data>(patient.Client2);
            if (string.IsNullOrEmpty(client.etCiv.numero.ToString()))
            {
                this._logger?.Error("Erreur sur updatePatient2: echec ConversionNetToCaldelix");
                throw new CaldelixNetException.ConversionNetToCaldelixException("Erreur sur updatePatient2: echec ConversionNetToCaldelix");
            }

            caldelixClient2 = caldelixClient2 ?? new CaldelixFileBase<caldelixClients2Data>(CaldelixNetDALManager.FILE_CLIENTS2_DAT, this._logger);
            var code = (short)caldelixClient2.Open();
            if (code != 0)
            {
                this._logger?.Error("Erreur updatePatient2: Open file " + CaldelixNetDALManager.FILE_CLIENTS2_DAT);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)code, "Erreur updatePatient2: Open file " + CaldelixNetDALManager.FILE_CLIENTS2_DAT);
            }

            // Recherche le patient à mettre a jour
            caldelixClients2Data clientData = default(caldelixClients2Data);
            // Keyed by Client2's EtatCivilPatient.Numero, not by the main record's number. Update
            // logs a BtrieveKeyNotFoundException from this helper as a warning instead of failing.
            result = caldelixClient2.Index(CaldelixOperationEnum.GetEqual, 0, ref clientData, patient.Client2.EtatCivilPatient.Numero);

            if (result != CaldelixErrorEnum.NoError)
            {
                this._logger?.Error("Erreur updatePatient2: patient non trouvé. " + result);
                if (!bTransactionActive)
                {
                    caldelixClient2.Close();
                }

                throw CaldelixNetDALManager.GetCaldelixNetException(result, "Erreur updatePatient2: patient non trouvé. " + result);
            }

            // Mise a jour
            result = caldelixClient2.Index(
                CaldelixOperationEnum.Update,
                0,
                Marshal.SizeOf<caldelixClients2Data>(client),
                ref client,
                patient.Client2.EtatCivilPatient.Numero);

            // The update uses the marshalled size of the struct as the record length, as in
            // updatePatient.
            if (result != CaldelixErrorEnum.NoError)
            {
                this._logger?.Error("Erreur updatePatient2: update failed. " + result);
                if (!bTransactionActive)
                {
                    caldelixClient2.Close();
                }

                throw CaldelixNetDALManager.GetCaldelixNetException(result, "Erreur updatePatient2: update failed. " + result);
            }

            if (!bTransactionActive)
            {
                caldelixClient2.Close();
            }

            return true;
        }

        /// <summary>
        /// Mise à jour d'une ligne dans le fichier des patient V3 
        /// </summary>
        /// <param name="patient">patient contenant les informations</param>
        /// <param name="caldelixClient3">instance du fichier en cours de traitement</param>
        /// <param name="bTransactionActive">transaction en cours</param>
        /// <returns>resultat de l'operation</returns>
        private bool updatePatient3(PatientV3 patient, CaldelixFileBase<caldelixClients3Data> caldelixClient3 = null, bool bTransactionActive = false)
        {
            var result = CaldelixErrorEnum.NoError;

            var client = CaldelixHelper.ConversionNetToCaldelix<Client3V3, caldelixClients3Data>(patient.Client3);
            if (string.IsNullOrEmpty(client.Patient.numero.ToString()))
            {
                this._logger?.Error("Erreur sur updatePatient3: echec ConversionNetToCaldelix");
                throw new CaldelixNetException.ConversionNetToCaldelixException("Erreur sur updatePatient3: echec ConversionNetToCaldelix");
            }

            caldelixClient3 = caldelixClient3 ?? new CaldelixFileBase<caldelixClients3Data>(CaldelixNetDALManager.FILE_CLIENTS3_DAT, this._logger);
            var code = (short)caldelixClient3.Open();
            if (code != 0)
            {
                this._logger?.Error("Erreur updatePatient3: Open file " + CaldelixNetDALManager.FILE_CLIENTS3_DAT);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)code, "Erreur updatePatient3: Open file " + CaldelixNetDALManager.FILE_CLIENTS3_DAT);
            }

            // Recherche le patient à mettre a jour
            caldelixClients3Data clientData = default(caldelixClients3Data);
            // Keyed by Client3.Patient.Numero. Update treats every failure of this helper as an
            // error, including a missing record.
            result = caldelixClient3.Index(CaldelixOperationEnum.GetEqual, 0, ref clientData, patient.Client3.Patient.Numero);

            if (result != CaldelixErrorEnum.NoError)
            {
                this._logger?.Error("Erreur updatePatient3: patient non trouvé. " + result);
                if (!bTransactionActive)
                {
                    caldelixClient3.Close();
                }

                throw CaldelixNetDALManager.GetCaldelixNetException(result, "Erreur updatePatient3: patient non trouvé. " + result);
            }

            // Mise a jour
            result = caldelixClient3.Index(
                CaldelixOperationEnum.Update,
                0,
                Marshal.SizeOf<caldelixClients3Data>(client),
                ref client,
                patient.Client3.Patient.Numero);

            if (result != CaldelixErrorEnum.NoError)
            {
                this._logger?.Error("Erreur updatePatient3: update failed. " + result);
                if (!bTransactionActive)
                {
                    caldelixClient3.Close();
                }

                throw CaldelixNetDALManager.GetCaldelixNetException(result, "Erreur updatePatient3: update failed. " + result);
            }

            if (!bTransactionActive)
            {
                caldelixClient3.Close();
            }

            return true;
        }

        /// <summary>
        /// Mise à jour d'une ligne dans le fichier des patient V3 
        /// </summary>
        /// <param name="patient">patient contenant les informations</param>
        /// <param name="caldelixClient4">instance du fichier en cours de traitement</param>
        /// <param name="bTransactionActive">transaction en cours</param>
        /// <returns>resultat de l'operation</returns>
        private bool updatePatient4(PatientV3 patient, CaldelixFileBase<caldelixClients4Data> caldelixClient4 = null, bool bTransactionActive = false)
        {
            var result = CaldelixErrorEnum.NoError;
            var client = CaldelixHelper.ConversionNetToCaldelix<Client4V3, caldelixClients4Data>(patient.Client4);
            if (string.IsNullOrEmpty(client.numero.ToString()))
            {
                this._logger?.Error("Erreur sur updatePatient4: echec ConversionNetToCaldelix");
                throw new CaldelixNetException.ConversionNetToCaldelixException("Erreur sur updatePatient4: echec ConversionNetToCaldelix");
            }

            caldelixClient4 = caldelixClient4 ?? new CaldelixFileBase<caldelixClients4Data>(CaldelixNetDALManager.FILE_CLIENTS4_DAT, this._logger);
            var code = (short)caldelixClient4.Open();
            if (code != 0)
            {
                this._logger?.Error("Erreur updatePatient4: Open file " + CaldelixNetDALManager.FILE_CLIENTS4_DAT);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)code, "Erreur updatePatient4: Open file " + CaldelixNetDALManager.FILE_CLIENTS4_DAT);
            }

            // Recherche le patient à mettre a jour
            caldelixClients4Data clientData = default(caldelixClients4Data);
            // Keyed by Client4.NumeroPatient, which must match the number stored in the file 4
            // record.
            result = caldelixClient4.Index(CaldelixOperationEnum.GetEqual, 0, ref clientData, patient.Client4.NumeroPatient);

            if (result != CaldelixErrorEnum.NoError)
            {
                this._logger?.Error("Erreur updatePatient4: patient non trouvé. " + result);
                if (!bTransactionActive)
                {
                    caldelixClient4.Close();
                }

                throw CaldelixNetDALManager.GetCaldelixNetException(result, "Erreur updatePatient4: patient non trouvé. " + result);
            }

            // Mise a jour
            result = caldelixClient4.Index(
                CaldelixOperationEnum.Update,
                0,
                Marshal.SizeOf<caldelixClients4Data>(client),
                ref client,
                patient.Client4.NumeroPatient);

            if (result != CaldelixErrorEnum.NoError)
            {
                this._logger?.Error("Erreur updatePatient4: update failed. " + result);
                if (!bTransactionActive)
                {
                    caldelixClient4.Close();
                }

                throw CaldelixNetDALManager.GetCaldelixNetException(result, "Erreur updatePatient4: update failed. " + result);
            }

            if (!bTransactionActive)
            {
                caldelixClient4.Close();
            }

            return true;
        }

        /// <summary>
        /// Mise à jour d'une ligne dans le fichier des patient V3 
        /// </summary>
        /// <param name="patient">patient contenant les informations</param>
        /// <param name="caldelixClientMut">instance du fichier en cours de traitement</param>
        /// <param name="bTransactionActive">transaction en cours</param>
        /// <returns>resultat de l'operation</returns>
        private bool updatePatientMutuelle(PatientV3 patient, CaldelixFileBase<caldelixClientMutuelle> caldelixClientMut = null, bool bTransactionActive = false)
        {
            var result = CaldelixErrorEnum.NoError;

            var client = CaldelixHelper.ConversionNetToCaldelix<ClientMutuelleV3, caldelixClientMutuelle>(patient.ClientMut);
            if (string.IsNullOrEmpty(client.numero.ToString()))
            {
                this._logger?.Error("Erreur sur updatePatientMutuelle: echec ConversionNetToCaldelix");
                throw new CaldelixNetException.ConversionNetToCaldelixException("Erreur sur updatePatientMutuelle: echec ConversionNetToCaldelix");
            }

            caldelixClientMut = caldelixClientMut ?? new CaldelixFileBase<caldelixClientMutuelle>(CaldelixNetDALManager.FILE_CLIEMUT_DAT, this._logger);
            var code = (short)caldelixClientMut.Open();
            if (code != 0)
            {
                this._logger?.Error("Erreur updatePatientMutuelle: Open file " + CaldelixNetDALManager.FILE_CLIEMUT_DAT);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)code, "Erreur updatePatientMutuelle: Open file " + CaldelixNetDALManager.FILE_CLIEMUT_DAT);
            }

            // Recherche le patient à mettre a jour
            caldelixClientMutuelle clientData = default(caldelixClientMutuelle);
            // Unlike the other update helpers, both the lookup and the update use numero from the
            // converted record rather than a number read from the PatientV3.
            result = caldelixClientMut.Index(CaldelixOperationEnum.GetEqual, 0, ref clientData, client.numero);

            if (result != CaldelixErrorEnum.NoError)
            {
                this._logger?.Error("Erreur updatePatientMutuelle: patient non trouvé. " + result);
                if (!bTransactionActive)
                {
                    caldelixClientMut.Close();
                }

                throw CaldelixNetDALManager.GetCaldelixNetException(result, "Erreur updatePatientMutuelle: patient non trouvé. " + result);
            }

            // Mise a jour
            result = caldelixClientMut.Index(CaldelixOperationEnum.Update, 0, ref client, client.numero);

            if (result != CaldelixErrorEnum.NoError)
            {
                this._logger?.Error("Erreur updatePatientMutuelle: update failed. " + result);
                if (!bTransactionActive)
                {
                    caldelixClientMut.Close();
                }

                throw CaldelixNetDALManager.GetCaldelixNetException(result, "Erreur updatePatientMutuelle: update failed. " + result);
            }

            if (!bTransactionActive)
            {
                caldelixClientMut.Close();
            }

            return true;
        }

        /// <summary>
        /// Suppression d'une ligne dans le fichier des patient V3 pour le numero de patient passé en paramètre
        /// </summary>
        /// <param name="numPatient">Numero du client à supprimer</param>   
        /// <param name="caldelixClient">instance du fichier en cours de traitement</param>
        /// <param name="bTransactionActive">transaction en cours</param>
        /// <returns>resultat de l'operation</returns>
        private bool deletePatient(uint numPatient, CaldelixFileBase<caldelixClientsData> caldelixClient = null, bool bTransactionActive = false)
        {
            var result = CaldelixErrorEnum.NoError;
            caldelixClientsData client = default(caldelixClientsData); // par copie

            caldelixClient = caldelixClient ?? new CaldelixFileBase<caldelixClientsData>(CaldelixNetDALManager.FILE_CLIENTS_DAT, this._logger);
            var code = (short)caldelixClient.Open();
            if (code != 0)
            {
                this._logger?.Error("Erreur deletePatient: Open file " + CaldelixNetDALManager.FILE_CLIENTS_DAT);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)code, "Erreur deletePatient: Open file " + CaldelixNetDALManager.FILE_CLIENTS_DAT);
            }

            // recherche si le patient existe
            result = caldelixClient.Index(CaldelixOperationEnum.GetEqual, 0, ref client, numPatient);

            // Unlike the secondary deletes, a missing main record is an error, which makes Remove
            // return false.
            if (result != CaldelixErrorEnum.NoError)
            {
                this._logger?.Error("Erreur deletePatient: patient à supprimer non trouvé. " + result);
                if (!bTransactionActive)
                {
                    caldelixClient.Close();
                }

                throw CaldelixNetDALManager.GetCaldelixNetException(result, "Erreur deletePatient: patient à supprimer non trouvé. " + result);
            }

            // suppression du patient
            result = caldelixClient.Index(CaldelixOperationEnum.Delete, 0, ref client, numPatient);

            // The GetEqual above also sets the position that the delete acts on.
            if (result != CaldelixErrorEnum.NoError)
            {
                this._logger?.Error("Erreur deletePatient: suppression failed. " + result);
                if (!bTransactionActive)
                {
                    caldelixClient.Close();
                }

                throw CaldelixNetDALManager.GetCaldelixNetException(result, "Erreur deletePatient: patient à supprimer failed. " + result);
            }

            if (!bTransactionActive)
            {
                caldelixClient.Close();
            }

            return true;
        }

        /// <summary>
        /// Suppression d'une ligne dans le fichier des patient V3 pour le numero de patient passé en paramètre
        /// </summary>
        /// <param name="numPatient">Numero du client à supprimer</param>   
        /// <param name="caldelixClient2">instance du fichier en cours de traitement</param>
        /// <param name="bTransactionActive">transaction en cours</param>
        /// <returns>resultat de l'operation</returns>
        private bool deletePatient2(uint numPatient, CaldelixFileBase<caldelixClients2Data> caldelixClient2 = null, bool bTransactionActive = false)
        {
            var result = CaldelixErrorEnum.NoError;
            caldelixClients2Data client = default(caldelixClients2Data); // par copie
            caldelixClient2 = caldelixClient2 ?? new CaldelixFileBase<caldelixClients2Data>(CaldelixNetDALManager.FILE_CLIENTS2_DAT, this._logger);
            var code = (short)caldelixClient2.Open();
            if (code != 0)
            {
                this._logger?.Error("Erreur deletePatient2: Open file " + CaldelixNetDALManager.FILE_CLIENTS2_DAT);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)code, "Erreur deletePatient2: Open file " + CaldelixNetDALManager.FILE_CLIENTS2_DAT);
            }

            // recherche si le patient existe
            result = caldelixClient2.Index(CaldelixOperationEnum.GetEqual, 0, ref client, numPatient);

            // NoError and RecordNotFound share a case: a found record is deleted, and a missing
            // one counts as already removed. Both end by returning true. Any other lookup status
            // throws from the outer default.
            switch (result)
            {
                case CaldelixErrorEnum.NoError:

                case CaldelixErrorEnum.RecordNotFound:

                    if (result == CaldelixErrorEnum.NoError)
                    {
                        // suppression du patient si il existe
                        result = caldelixClient2.Index(CaldelixOperationEnum.Delete, 0, ref client, numPatient);
                    }

                    // The inner switch judges the delete's status when a delete ran, or the
                    // RecordNotFound carried over from the lookup otherwise.
                    switch (result)
                    {
                        case CaldelixErrorEnum.NoError:
                        case CaldelixErrorEnum.RecordNotFound:
                            if (!bTransactionActive)
                            {
                                caldelixClient2.Close();
                            }

                            return true;
                        default:
                            this._logger?.Error("Erreur deletePatient2: suppression failed. " + result);
                            if (!bTransactionActive)
                            {
                                caldelixClient2.Close();
                            }

                            throw CaldelixNetDALManager.GetCaldelixNetException(result, "Erreur deletePatient2: patient à supprimer failed. " + result);
                    }

                default:
                    this._logger?.Error("Erreur deletePatient2: patient à supprimer non trouvé. " + result);
                    if (!bTransactionActive)
                    {
                        caldelixClient2.Close();
                    }

                    throw CaldelixNetDALManager.GetCaldelixNetException(result, "Erreur deletePatient2: patient à supprimer non trouvé. " + result);
            }
        }

        /// <summary>
        /// Suppression d'une ligne dans le fichier des patient V3 pour le numero de patient passé en paramètre
        /// </summary>
        /// <param name="numPatient">Numero du client à supprimer</param>   
        /// <param name="caldelixClient3">instance du fichier en cours de traitement</param>
        /// <param name="bTransactionActive">transaction en cours</param>
        /// <returns>resultat de l'operation</returns>
        private bool deletePatient3(uint numPatient, CaldelixFileBase<caldelixClients3Data> caldelixClient3 = null, bool bTransactionActive = false)
        {
            var result = CaldelixErrorEnum.NoError;
            caldelixClients3Data client = default(caldelixClients3Data); // par copie
            caldelixClient3 = caldelixClient3 ?? new CaldelixFileBase<caldelixClients3Data>(CaldelixNetDALManager.FILE_CLIENTS3_DAT, this._logger);
            var code = (short)caldelixClient3.Open();
            if (code != 0)
            {
                this._logger?.Error("Erreur deletePatient3: Open file " + CaldelixNetDALManager.FILE_CLIENTS3_DAT);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)code, "Erreur deletePatient3: Open file " + CaldelixNetDALManager.FILE_CLIENTS3_DAT);
            }

            // recherche si le patient existe
            result = caldelixClient3.Index(CaldelixOperationEnum.GetEqual, 0, ref client, numPatient);

            // Same rule as deletePatient2: an absent file 3 record counts as success, and any
            // other lookup status throws.
            switch (result)
            {
                case CaldelixErrorEnum.NoError:
                case CaldelixErrorEnum.RecordNotFound:
                    if (result == CaldelixErrorEnum.NoError)
                    {
                        // suppression du patient si il existe
                        result = caldelixClient3.Index(CaldelixOperationEnum.Delete, 0, ref client, numPatient);
                    }

                    // The delete's status, or the carried-over RecordNotFound, decides between
                    // returning true and throwing.
                    switch (result)
                    {
                        case CaldelixErrorEnum.NoError:
                        case CaldelixErrorEnum.RecordNotFound:                            
                            if (!bTransactionActive)
                            {
                                caldelixClient3.Close();
                            }

                            return true;
                        default:
                            this._logger?.Error("Erreur deletePatient3: suppression failed. " + result);
                            if (!bTransactionActive)
                            {
                                caldelixClient3.Close();
                            }

                            throw CaldelixNetDALManager.GetCaldelixNetException(result, "Erreur deletePatient3: suppression failed. " + result);
                    }

                default:
                    this._logger?.Error("Erreur deletePatient3: patient à supprimer non trouvé. " + result);
                    if (!bTransactionActive)
                    {
                        caldelixClient3.Close();
                    }

                    throw CaldelixNetDALManager.GetCaldelixNetException(result, "Erreur deletePatient3: patient à supprimer non trouvé. " + result);
            }
        }

        /// <summary>
        /// Suppression d'une ligne dans le fichier des patient V3 pour le numero de patient passé en paramètre
        /// </summary>
        /// <param name="numPatient">Numero du client à supprimer</param>   
        /// <param name="caldelixClient4">instance du fichier en cours de traitement</param>
        /// <param name="bTransactionActive">transaction en cours</param>
        /// <returns>resultat de l'operation</returns>
        private bool deletePatient4(uint numPatient, CaldelixFileBase<caldelixClients4Data> caldelixClient4 = null, bool bTransactionActive = false)
        {
            var result = CaldelixErrorEnum.NoError;
            caldelixClients4Data client = default(caldelixClients4Data); // par copie
            caldelixClient4 = caldelixClient4 ?? new CaldelixFileBase<caldelixClients4Data>(CaldelixNetDALManager.FILE_CLIENTS4_DAT, this._logger);
            var code = (short)caldelixClient4.Open();
            if (code != 0)
            {
                this._logger?.Error("Erreur deletePatient4: Open file " + CaldelixNetDALManager.FILE_CLIENTS4_DAT);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)code, "Erreur deletePatient4: Open file " + CaldelixNetDALManager.FILE_CLIENTS4_DAT);
            }

            // recherche si le patient existe
            result = caldelixClient4.Index(CaldelixOperationEnum.GetEqual, 0, ref client, numPatient);

            // Same rule as deletePatient2 for file 4: an absent record counts as success.
            switch (result)
            {
                case CaldelixErrorEnum.NoError:
                case CaldelixErrorEnum.RecordNotFound:
                    if (result == CaldelixErrorEnum.NoError)
                    {
                        // suppression du patient si il existe
                        result = caldelixClient4.Index(CaldelixOperationEnum.Delete, 0, ref client, numPatient);
                    }

                    switch (result)
                    {
                        case CaldelixErrorEnum.NoError:
                        case CaldelixErrorEnum.RecordNotFound:
                            if (!bTransactionActive)
                            {
                                caldelixClient4.Close();
                            }

                            return true;
                        default:
                            this._logger?.Error("Erreur deletePatient4: suppression failed. " + result);
                            if (!bTransactionActive)
                            {
                                caldelixClient4.Close();
                            }

                            throw CaldelixNetDALManager.GetCaldelixNetException(result, "Erreur deletePatient4: suppression failed. " + result);
                    }

                default:
                    this._logger?.Error("Erreur deletePatient4: patient à supprimer non trouvé failed. " + result);
                    if (!bTransactionActive)
                    {
                        caldelixClient4.Close();
                    }

                    throw CaldelixNetDALManager.GetCaldelixNetException(result, "Erreur deletePatient4: patient à supprimer non trouvé. " + result);
            }
        }

        /// <summary>
        /// Suppression d'une ligne dans le fichier des patient V3 pour le numero de patient passé en paramètre
        /// </summary>
        /// <param name="numPatient">numero client</param>   
        /// <param name="caldelixClientMut">instance du fichier en cours de traitement</param>
        /// <param name="bTransactionActive">transaction en cours</param>
        /// <returns>resultat de l'operation</returns>
        private bool deletePatientMutuelle(uint numPatient, CaldelixFileBase<caldelixClientMutuelle> caldelixClientMut = null, bool bTransactionActive = false)
        {
            var result = CaldelixErrorEnum.NoError;
            caldelixClientMutuelle client = default(caldelixClientMutuelle); // par copie
            caldelixClientMut = caldelixClientMut ?? new CaldelixFileBase<caldelixClientMutuelle>(CaldelixNetDALManager.FILE_CLIEMUT_DAT, this._logger);
            var code = (short)caldelixClientMut.Open();
            if (code != 0)
            {
                this._logger?.Error("Erreur deletePatientMutuelle: Open file " + CaldelixNetDALManager.FILE_CLIEMUT_DAT);
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)code, "Erreur deletePatientMutuelle: Open file " + CaldelixNetDALManager.FILE_CLIEMUT_DAT);
            }

            // recherche si le patient existe
            result = caldelixClientMut.Index(CaldelixOperationEnum.GetEqual, 0, ref client, numPatient);

            // Same absent-is-success rule. The lookup gives only the patient number as key value,
            // so one call removes at most the single record GetEqual lands on.
            switch (result)
            {
                case CaldelixErrorEnum.NoError:
                case CaldelixErrorEnum.RecordNotFound:
                    if (result == CaldelixErrorEnum.NoError)
                    {
                        // suppression du patient si il existe
                        result = caldelixClientMut.Index(CaldelixOperationEnum.Delete, 0, ref client, numPatient);
                    }

                    switch (result)
                    {
                        case CaldelixErrorEnum.NoError:
                        case CaldelixErrorEnum.RecordNotFound:
                            if (!bTransactionActive)
                            {
                                caldelixClientMut.Close();
                            }

                            return true;
                        default:
                            this._logger?.Error("Erreur deletePatientMutuelle: suppression failed. " + result);
                            if (!bTransactionActive)
                            {
                                caldelixClientMut.Close();
                            }

                            throw CaldelixNetDALManager.GetCaldelixNetException(result, "Erreur deletePatientMutuelle: suppression failed. " + result);
                    }

                default:
                    this._logger?.Error("Erreur deletePatientMutuelle: patient à supprimer non trouvé failed. " + result);
                    if (!bTransactionActive)
                    {
                        caldelixClientMut.Close();
                    }

                    throw CaldelixNetDALManager.GetCaldelixNetException(result, "Erreur deletePatientMutuelle: patient à supprimer non trouvé. " + result);
            }
        }
    }
}
