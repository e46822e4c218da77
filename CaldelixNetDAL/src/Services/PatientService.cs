/*
 * Builds PatientV3 aggregates by reading one patient's records from several per-table services,
 * all keyed by the patient number taken from the client record's EtatCivil.Numero. Single, by-id
 * and navigation lookups find a ClientV3 through _clientService, then FillPatientFromClient reads
 * the matching Client2, Client3, Client4, mutuelle and AMC records, and optionally care and
 * appointments. The paged GetAllPatients overloads instead start from Client3 entries and pair
 * each one with a client record by number, building a partial patient when no record matches. The
 * SMS methods scan raw client records for mobile numbers and write a chosen phone position back
 * into IsSMS. Several methods throw DALNotInitializeException unless the shared IBtrieveService
 * reports IsInit.
 */
using CaldelixNetDAL.CaldelixNetException;
using CaldelixNetDAL.Services.Abstract;
using CaldelixNetLib.Converter;
using static CaldelixNetLib.Interop.InteropBtrieve;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using PeltaTro.Sms;
using PhoneNumbers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CaldelixNetDAL.Services
{
    /// <summary>
    /// Holds no cache: each call reads the tables again through the sub-services.
    /// </summary>
    public class PatientService : IPatientService
    {
        #region Private Membres
        private IBtrieveService _caldelixService;
        private ILogManager _logger;
        private IClientService _clientService;
        private IClient2Service _client2Service;
        private IClient3Service _client3Service;
        private IClient4Service _client4Service;
        private IClientMutuelleService _clientMutService;
        private IClientAttestationAMCService _clientAttestationAMCService;
        private ISoinsService _soinService;
        private IAgendaService _agendaService;
        /// <summary>
        /// Region used by libphonenumber to interpret numbers written without an international
        /// prefix, in both candidate detection and validation.
        /// </summary>
        private readonly string PHONEDEFAULTREGION = "FR";
        /// <summary>
        /// Used by the candidate lambda and by validation inside Parallel.ForEach, so the same
        /// instance is called from several threads.
        /// </summary>
        private PhoneNumberUtil phoneUtil = PhoneNumberUtil.GetInstance();
        #endregion

        #region Constructor
        /// <summary>
        /// Creates each sub-service here, all over the same Btrieve service and logger, so every
        /// table read shares one connection state.
        /// </summary>
        public PatientService(IBtrieveService caldelixService, ILogManager logger)
        {
            this._caldelixService = caldelixService;
            this._logger = logger;
            _clientService = new ClientService(_caldelixService, _logger);
            _client2Service = new Client2Service(_caldelixService, _logger);
            _client3Service = new Client3Service(_caldelixService, _logger);
            _client4Service = new Client4Service(_caldelixService, _logger);
            _clientMutService = new ClientMutuelleService(_caldelixService, _logger);
            _clientAttestationAMCService = new ClientAttestationAMCService(_caldelixService, _logger);
            _soinService = new SoinsService(_caldelixService, _logger);
            _agendaService = new AgendaService(_caldelixService, _logger);
        }

        /// <summary>
        /// Ctor pour les tests unitaires
        /// </summary>
        /// <param name="caldelixService"></param>
        /// <param name="logger"></param>
        /// <param name="cli"></param>
        /// <param name="cli2"></param>
        /// <param name="cli3"></param>
        /// <param name="cli4"></param>
        /// <param name="cliMut"></param>
        public PatientService(IBtrieveService caldelixService, ILogManager logger,
            IClientService cli, IClient2Service cli2, IClient3Service cli3, IClient4Service cli4,
            IClientMutuelleService cliMut, IClientAttestationAMCService cliAMC, ISoinsService soin, IAgendaService agenda)
        {
            // The injected services are stored as given, with no null check; FillPatientFromClient
            // tolerates only a null AMC attestation service (through ?.), and a null for any other
            // service fails on first use.
            this._caldelixService = caldelixService;
            this._logger = logger;
            _clientService = cli;
            _client2Service = cli2;
            _client3Service = cli3;
            _client4Service = cli4;
            _clientMutService = cliMut;
            _clientAttestationAMCService = cliAMC;
            _soinService = soin;
            _agendaService = agenda;
        }
        #endregion

        #region Patient : GetPatientsByIds
        /// <summary>
        /// Retourne la liste des patients correspondant aux ids
        /// </summary>
        /// <param name="ids">Liste des Ids</param>
        /// <returns>Liste de PatientV3</returns>
        public List<PatientV3> GetPatientsByIds(List<uint> ids, bool withSoin = false, bool withRdv = false)
        {
            // A null or empty list returns null rather than an empty list, and in that case the
            // init check is never reached.
            if (ids != null && ids.Count > 0)
            {
                if (!_caldelixService.IsInit)
                {
                    _logger?.Error($"PatientService : GetPatientsByIds : Btrieve non initilaisé. ");
                    throw new DALNotInitializeException("Erreur sur PatientService: GetPatientsByIds");
                }

                // If GetAllByIds returns null the method falls through to return null; otherwise
                // the output follows the order of the returned clients, not the order of ids.
                IEnumerable<ClientV3> clients = _clientService.GetAllByIds(ids.ToArray());
                if (clients != null)
                {
                    List<PatientV3> patients = new List<PatientV3>();
                    foreach (var client in clients)
                    {
                        // Each client costs at least five more table reads here, plus care and
                        // appointment reads when requested.
                        patients.Add(FillPatientFromClient(client, withSoin, withRdv));
                    }
                    return patients;
                }
            }
            return null;
        }

        #endregion

        #region Patient : GetPatientById
        /// <summary>
        /// Retourne le patient avec l'id demandé
        /// </summary>
        /// <param name="ids">idPatient</param>
        /// <returns>PatientV3</returns>
        public PatientV3 GetPatientById(uint idPatient, bool withSoin = false, bool withRdv = false)
        {
            // The init check comes first, so an uninitialised layer throws even for an unknown id
            // instead of returning null.
            if (!_caldelixService.IsInit)
            {
                _logger?.Error($"PatientService : GetPatientById : Btrieve non initilaisé. ");
                throw new DALNotInitializeException("Erreur sur PatientService: GetPatientById");
            }

            // An unknown id gives a null client and so a null patient.
            ClientV3 client = _clientService.GetSingle(idPatient);
            if (client != null)
            {
                return FillPatientFromClient(client, withSoin, withRdv);
            }
            return null;
        }
        #endregion

        #region Patient : GetFirstPatient, GetLastPatient, GetNextPatient, GetPrevPatient
        /// <summary>
        /// Retourne le 1er patient
        /// </summary>
        /// <returns>PatientV3</returns>
        public PatientV3 GetFirstPatient(bool withSoin = false, bool withRdv = false)
        {
            // Unlike GetPatientById, this navigation path does not check IsInit before reading.
            ClientV3 client = _clientService.GetFirstClient();
            if (client != null)
            {
                return FillPatientFromClient(client, withSoin, withRdv);
            }
            return null;
        }

        /// <summary>
        /// Retourne le dernier patient
        /// </summary>
        /// <returns>PatientV3</returns>
        public PatientV3 GetLastPatient(bool withSoin = false, bool withRdv = false)
        {
            ClientV3 client = _clientService.GetLastClient();
            if (client != null)
            {
                return FillPatientFromClient(client, withSoin, withRdv);
            }
            return null;
        }

        /// <summary>
        /// Retourne le prochain patient (selon l'id du patient passé en agument)
        /// </summary>
        /// <returns>PatientV3</returns>
        public PatientV3 GetNextPatient(PatientV3 patient, bool withSoin = false, bool withRdv = false)
        {
            if (patient == null || patient.Client == null)
            {
                return null;
            }

            // The current ClientV3 is the position from which the next record is read; the other
            // tables of the input patient are not used.
            ClientV3 client = _clientService.GetNextClient(patient.Client);
            if (client != null)
            {
                return FillPatientFromClient(client, withSoin, withRdv);
            }
            return null;
        }

        /// <summary>
        /// Retourne le prochain patient (selon l'id du patient passé en agument)
        /// </summary>
        /// <returns>PatientV3</returns>
        public PatientV3 GetNextPatient(uint idPatient, bool withSoin = false, bool withRdv = false)
        {
            // When idPatient is unknown, Client stays null and the overload below returns null, so
            // no navigation happens.
            PatientV3 patient = new PatientV3();
            patient.Client = _clientService.GetSingle(idPatient);
            return GetNextPatient(patient, withSoin, withRdv);
        }

        /// <summary>
        /// Retourne le précédent patient (selon l'id du patient passé en agument)
        /// </summary>
        /// <returns>PatientV3</returns>
        public PatientV3 GetPrevPatient(PatientV3 patient, bool withSoin = false, bool withRdv = false)
        {
            if (patient == null || patient.Client == null)
            {
                return null;
            }

            ClientV3 client = _clientService.GetPrevClient(patient.Client);
            if (client != null)
            {
                return FillPatientFromClient(client, withSoin, withRdv);
            }
            return null;
        }

        /// <summary>
        /// Retourne le précédent patient (selon l'id du patient passé en agument)
        /// </summary>
        /// <returns>PatientV3</returns>
        public PatientV3 GetPrevPatient(uint idPatient, bool withSoin = false, bool withRdv = false)
        {
            // Same wrapper as GetNextPatient: an unknown id yields null.
            PatientV3 patient = new PatientV3();
            patient.Client = _clientService.GetSingle(idPatient);
            return GetPrevPatient(patient, withSoin, withRdv);
        }
        #endregion

        #region Patient : GetSearchPatientFromName
        /// <summary>
        /// Retourne une liste de clients à partir d'un nom ou prenom
        /// </summary>
        /// <param name="name">nom ou prenom</param>
        /// <returns>Liste des patients</returns>
        public List<ClientV3> GetSearchPatientFromName(string name)
        {
            // Returns bare ClientV3 records; none of the other tables are read here.
            return _clientService.GetSearchPatientsFromName(name);
        }
        #endregion

        #region Patient : UpdatePatient
        /// <summary>
        /// Met à jour les données patients
        /// </summary>
        /// <param name="patient">Patient à mettre à jour</param>
        /// <returns>True en cas de succès, false sinon</returns>
        public bool UpdatePatient(PatientV3 patient)
        {
            // Argument checks throw instead of returning false, so callers only see false when the
            // Client write itself fails.
            if (patient == null)
            {
                _logger?.Error($"PatientService : UpdatePatient : argument patient non renseigné. ");
                throw new DALArgumentException("Erreur sur PatientService: UpdatePatient, argument patient non renseigné.");
            }

            if (patient.Client == null)
            {
                _logger?.Error($"PatientService : UpdatePatient : argument patient.Client non renseigné. ");
                throw new DALArgumentException("Erreur sur PatientService: UpdatePatient, argument patient.Client non renseigné.");
            }

            if (!_caldelixService.IsInit)
            {
                _logger?.Error($"PatientService : UpdatePatient : Btrieve non initilaisé. ");
                throw new DALNotInitializeException("Erreur sur PatientService: UpdatePatient");
            }
            
            // le 1er est Client (CLIENTS.DAT)
            bool res = _clientService.Update(patient.Client);
            // les suivants sont par convention optionnels (selon le contenu de la grille) et sont a null en cas de non renseigné donc test à null
            if (res)
            {
                // Client2 (CLIENTS2.DAT)               
                if (patient.Client2 != null)
                {
                    // The results of the optional updates are ignored: the return value reflects
                    // only the Client update, and a failure here leaves the other tables partly
                    // written.
                    _client2Service.Update(patient.Client2);
                }
                // Client3 (CLIENTS3.DAT)
                if (patient.Client3 != null)
                {
                    _client3Service.Update(patient.Client3);
                }
                // Client4 (CLIENTS4.DAT)
                if (patient.Client4 != null)
                {
                    _client4Service.Update(patient.Client4);
                }
                // ClientMutuelle (CLIENTMUT.DAT)
                if (patient.ClientMut != null)
                {
                    _clientMutService.Update(patient.ClientMut);
                }
            }

            // True means only that the CLIENTS.DAT update succeeded.
            return res;
        }
        #endregion

        #region Private
        /// <summary>
        /// Joins one client record with its related records; the output of each related read (null
        /// or not) is kept as is, so callers must expect null Client2, Client3, Client4, ClientMut
        /// or AttestationAMC.
        /// </summary>
        private PatientV3 FillPatientFromClient(ClientV3 client, bool withSoin = false, bool withRdv = false)
        {
            if (client == null)
            {
                return null;
            }

            // Every related lookup uses this number, so client.EtatCivil must be set or the method
            // throws.
            uint idPatient = client.EtatCivil.Numero;

            Client2V3 client2 = _client2Service.GetSingle(idPatient);
            Client3V3 client3 = _client3Service.GetSingle(idPatient);
            Client4V3 client4 = _client4Service.GetSingle(idPatient);
            // The mutuelle record is keyed by both the patient number and the client's
            // NumeroMutuelle, so changing NumeroMutuelle on the client changes which record is
            // loaded.
            ClientMutuelleV3 clientMut = _clientMutService.GetSingle(idPatient, client.NumeroMutuelle);
            // The ?. makes the attestation null when the service itself is null, which only the
            // test constructor can produce.
            AttestationAMCV3 attestationAMC = _clientAttestationAMCService?.GetSingle(idPatient);

            PatientV3 patientV3 = new PatientV3
            {
                Client = client,
                Client2 = client2,
                Client3 = client3,
                Client4 = client4,
                ClientMut = clientMut,
                AttestationAMC = attestationAMC
            };

            // Care and appointments are loaded only on request, because they add one read each per
            // patient.
            if (withSoin)
            {
                patientV3.Soins = _soinService.GetPatientSoins(idPatient);
            }

            if (withRdv)
            {
                patientV3.Rdvs = _agendaService.GetRdvPatient(idPatient);
            }

            return patientV3;
        }
        #endregion
        #region Patient GetAllPatients
        /// <summary>
        /// Iterator: nothing is read until the caller enumerates, and each enumeration repeats all
        /// the reads.
        /// </summary>
        public IEnumerable<PatientV3> GetAllPatients(string nameOrFirstName, int patientId = 0, int pageSize = 100)
        {
            // A null result ends the sequence empty rather than returning null.
            var entries = this._client3Service.GetAllByNameOrFirstName(nameOrFirstName, patientId, pageSize);
            if (entries == null)
            {
                yield break;
            }
            // One batched read for all numbers on the page; the merge below assumes the clients
            // come back in the same order as the entries.
            var clients = _clientService.GetAllByIds(entries.Select(x => x.Patient.Numero).ToArray()).ToList();
            var intClient = 0;
            for (int intEtat = 0; intEtat < entries.Count(); intEtat++)
            {
                // The client cursor moves only on a match, with no skip loop; with entries 5, 7, 9
                // and clients 5, 9: 5 matches (cursor 1), 7 against 9 fails and yields a partial
                // patient, then 9 matches.
                if (intClient < clients.Count && entries[intEtat].Patient.Numero == clients[intClient].EtatCivil.Numero)
                {
                    yield return new PatientV3
                    {
                        Client = clients[intClient],
                        Client2 = null,
                        Client3 = entries[intEtat],
                        Client4 = null
                    };
                    intClient++;
                }
                else
                {
                    // Partial patient: the ClientV3 holds only payer identity and NumeroSS copied
                    // from the Client3 entry, and the flat PatientV3 fields carry the patient
                    // identity and address from that entry.
                    var entretemp = entries[intEtat];
                    yield return new PatientV3
                    {
                        Client = new ClientV3 { EtatCivilPayeur = new EtatCivilV3 { Civilite = entretemp.Payeur.Civilite, Nom = entretemp.Payeur.Nom, Numero = entretemp.Payeur.Numero, Prenom = entretemp.Payeur.Prenom }, NumeroSS = entretemp.NumeroSS },
                        Client2 = null,
                        Client3 = entretemp,
                        Client4 = null,
                        Id = entretemp.Patient.Numero,
                        Nom = entretemp.Patient.Nom,
                        Prenom = entretemp.Patient.Prenom,
                        Civ = entretemp.Patient.Civilite,
                        Check = entretemp.jwCheck,
                        Adresse1 = entretemp.Adresse1,
                        Adresse2 = entretemp.Adresse2,
                        CodePostal = entretemp.CodePostal,
                        FileId = entretemp.numPerso
                    };
                }
            }
        }
        /// <summary>
        /// Paged listing by patient number: Client3 gives the page, then client records are read
        /// for the covering number interval.
        /// </summary>
        public IEnumerable<PatientV3> GetAllPatients(int startFromPatientId = 0, int pageSize = 100)
        {
            var entries = this._client3Service.GetAll(startFromPatientId, pageSize);
            if (entries == null)
            {
                yield break;
            }

            // Sentinel bounds so the first entry sets both; with entries numbered 12, 15, 20 the
            // loop gives min 12 and max 20.
            uint min = 99999999;
            uint max = 0;

            foreach (var item in entries)
            {
                if (item.Patient.Numero > max)
                {
                    max = item.Patient.Numero;
                }
                if (item.Patient.Numero < min)
                {
                    min = item.Patient.Numero;
                }
            }

            // The interval may hold clients that are not on the page; the merge skips past those
            // clients to reach each entry's match, both lists being in number order.
            var clients = _clientService.GetAllFromIdsInInterval(min, max).ToList();
            // Cursor into clients, never moved backwards, so each client is paired with at most
            // one entry.
            var intClient = 0;
            for (int intEtat = 0; intEtat < entries.Count(); intEtat++)
            {
                // With entries 12, 15, 20 and clients 12, 13, 14, 15, 20: 12 matches (cursor 1),
                // for 15 the loop skips 13 and 14 to reach index 3, 15 matches (cursor 4), then 20
                // matches.
                while (intClient < clients.Count && clients[intClient].EtatCivil.Numero < entries[intEtat].Patient.Numero)
                {
                    intClient++;
                }
                // After skipping, a client number larger than the entry's means no client exists
                // for that entry, which falls to the partial branch without moving the cursor.
                if (intClient < clients.Count && entries[intEtat].Patient.Numero == clients[intClient].EtatCivil.Numero)
                {
                    yield return new PatientV3
                    {
                        Client = clients[intClient],
                        Client2 = null,
                        Client3 = entries[intEtat],
                        Client4 = null
                    };
                    intClient++;
                }
                else
                {
                    // Same partial patient as in the name search, built only from the Client3
                    // entry.
                    var entretemp = entries[intEtat];
                    yield return new PatientV3
                    {
                        Client = new ClientV3 { EtatCivilPayeur = new EtatCivilV3 { Civilite = entretemp.Payeur.Civilite, Nom = entretemp.Payeur.Nom, Numero = entretemp.Payeur.Numero, Prenom = entretemp.Payeur.Prenom }, NumeroSS = entretemp.NumeroSS },
                        Client2 = null,
                        Client3 = entretemp,
                        Client4 = null,
                        Id = entretemp.Patient.Numero,
                        Nom = entretemp.Patient.Nom,
                        Prenom = entretemp.Patient.Prenom,
                        Civ = entretemp.Patient.Civilite,
                        Check = entretemp.jwCheck,
                        Adresse1 = entretemp.Adresse1,
                        Adresse2 = entretemp.Adresse2,
                        CodePostal = entretemp.CodePostal,
                        FileId = entretemp.numPerso
                    };
                }
            }
        }
        #endregion

        #region SMS Patients

        /// <summary>
        /// Récupère une liste de 'patients sms' à partir de "startFromPatientId" (permet le paging)
        /// et vérifie s'il relevent d'une activation sms ou d'un numéro de téléphone mobile à proposer
        /// </summary>
        /// <param name="startFromPatientId"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public List<ActivPatient> GetActivSmsPatients(int startFromPatientId = 0, int pageSize = 1000)
        {
            // A concurrent bag because Parallel.ForEach adds from several threads; the order of
            // the returned list therefore does not follow patient numbers.
            ConcurrentBag<ActivPatient> activPatients = new ConcurrentBag<ActivPatient>();
            CaldelixNetDALManager.Initialize(null);

            // Both tables are read with the same start and page size, and records are paired
            // afterwards by etCiv.numero.
            List<caldelixClientsData> clients = _clientService.GetAllNativFromIdsInInterval(startFromPatientId, pageSize);
            List<caldelixClients2Data> clients2 = _client2Service.GetAllNativFromIdsInInterval(startFromPatientId, pageSize);

            // on recherche le premier n° de tel mobile dans les 3 n° de tel du patient (parcours 'telPers', 'telProf', 'Tel3')
            Func<string, char, Tuple<string, char>> IsCandidateForRegistration = (phoneNumber, position) =>
            {
                // Blank values and values of five characters or fewer are rejected without
                // parsing; parse errors are swallowed. The lambda always returns a tuple, with a
                // null number when the value is not a mobile, and the given position passed back
                // unchanged.
                if (!string.IsNullOrWhiteSpace(phoneNumber) && phoneNumber.Length > 5)
                {
                    PhoneNumber phone = null;
                    try
                    {
                        phone = phoneUtil.Parse(phoneNumber, PHONEDEFAULTREGION);
                        if (PhoneNumberType.MOBILE == phoneUtil.GetNumberType(phone))
                        {
                            return Tuple.Create(phoneNumber, position);
                        }
                    }
                    catch
                    {
                    }
                }
                return Tuple.Create<string, char>(null, position);
            };

            // Each client record is processed independently; the only shared writes go to the
            // concurrent bag.
            Parallel.ForEach(clients, c1 =>
            {
                // Linear search of clients2 for each client; the cast to nullable makes
                // FirstOrDefault return null when no record matches, instead of a default struct.
                var c2 = clients2.Where(x => x.etCiv.numero == c1.etCiv.numero).Cast<caldelixClients2Data?>().FirstOrDefault();

                string mobilePhoneNumber = null;
                string proposedPhoneNumber = null;
                char proposedPhoneNumberPosition = '\0';
                bool mobilePhoneNumberIsValid = false;

                // IsSMS stores which phone field holds the registered mobile: 1 telPers, 2
                // telProf, 3 Tel3; any other value leaves no registered number.
                switch (c1.IsSMS)
                {
                    case '\u0001':
                        mobilePhoneNumber = (new string(c1.telPers))?.Trim();
                        break;
                    case '\u0002':
                        mobilePhoneNumber = (new string(c1.telProf))?.Trim();
                        break;
                    case '\u0003':
                        mobilePhoneNumber = ExtractTel3(c2)?.Trim();
                        break;
                }

                // With no registered number, the first mobile found in the order telPers, telProf,
                // Tel3 is proposed with its position; if none is a mobile, the position stays
                // '\0'.
                if (String.IsNullOrWhiteSpace(mobilePhoneNumber)) // numéro non renseigné dans la fiche ou n° inconnu
                {
                    // on regarde d'abord telPers
                    var phoneNumber = (new string(c1.telPers))?.Trim();
                    Tuple<string, char> t1 = IsCandidateForRegistration(phoneNumber, '\u0001');
                    if (t1?.Item1 != null)
                    {
                        proposedPhoneNumber = t1.Item1;
                        proposedPhoneNumberPosition = t1.Item2;
                    }
                    else // si on a pas trouvé ... on regarde alors telProf
                    {
                        phoneNumber = (new string(c1.telProf))?.Trim();
                        Tuple<string, char> t2 = IsCandidateForRegistration(phoneNumber, '\u0002');
                        if (t2?.Item1 != null)
                        {
                            proposedPhoneNumber = t2.Item1;
                            proposedPhoneNumberPosition = t2.Item2;
                        }
                        else // si on a pas trouvé ... on regarde alors Tel3
                        {
                            phoneNumber = ((ExtractTel3(c2)))?.Trim();
                            Tuple<string, char> t3 = IsCandidateForRegistration(phoneNumber, '\u0003');
                            if (t3?.Item1 != null)
                            {
                                proposedPhoneNumber = t3.Item1;
                                proposedPhoneNumberPosition = t3.Item2;
                            }
                        }
                    }
                }
                else // on teste si le numéro renseigné est valide ou pas,
                     // afin d'afficher une alerte au gestionnaire pour qu'il vérifie le format du numéro
                {
                    // A parse exception leaves the flag false, the same as a number that parses
                    // but is not valid.
                    try
                    {
                        mobilePhoneNumberIsValid = phoneUtil.IsValidNumber(phoneUtil.Parse(mobilePhoneNumber, PHONEDEFAULTREGION));
                    }
                    catch
                    {
                    }
                }

                // IsRegistered depends only on the registered field being non-blank, not on its
                // validity; names come from the Client2 record when one was found, else from the
                // client record, with NUL padding removed.
                activPatients.Add(new ActivPatient
                {
                    PatientId = (int)c1.etCiv.numero,
                    Name = (new string(c2?.etCiv.nom ?? c1.etCiv.nom))?.Replace("\0", "")?.Trim(),
                    FirstName = (new string(c2?.etCiv.prenom ?? c1.etCiv.prenom))?.Replace("\0", "")?.Trim(),
                    IsRegistered = !String.IsNullOrWhiteSpace(mobilePhoneNumber),
                    MobilePhoneNumber = mobilePhoneNumber,   // num mobile actuellement renseigné en fiche patient
                    MobilePhoneNumberIsValid = mobilePhoneNumberIsValid, // true si num actuellement renseigné est valide
                    ProposedPhoneNumberForActivation = proposedPhoneNumber?.Trim(),    // num mobile proposé au gestionnaire pour activation sms du patient
                    ProposedPhoneNumberPosition = proposedPhoneNumberPosition // '\u0001', '\u0002', '\u0003', '\0'
                });
            });
            return activPatients.ToList();
        }

        /// <summary>
        /// Met à jour la fiche des patients pour lesquels on doit activer les sms
        /// </summary>
        /// <param name="patientsToActivateSms"></param>
        public void ActivateSmsOnPatients(List<ActivPatient> patientsToActivateSms)
        {
            // A null or empty list does nothing.
            if (patientsToActivateSms != null && patientsToActivateSms.Count > 0)
            {
                // création d'un dico de patientId = position
                Dictionary<uint, char> dico = new Dictionary<uint, char>();
                foreach (ActivPatient item in patientsToActivateSms)
                {
                    // For a duplicate PatientId, the last item's position overwrites the earlier
                    // ones.
                    dico[(uint)item.PatientId] = item.ProposedPhoneNumberPosition;
                }
                // Only patients whose proposed position is 1, 2 or 3 are sent for update, so a
                // '\0' position never overwrites IsSMS; the callback looks up the position by
                // etCiv.numero and would throw KeyNotFoundException for a record whose number is
                // not in the dictionary.
                _clientService.Update(
                    patientsToActivateSms
                        .Where(x => x.ProposedPhoneNumberPosition == '\u0001'
                                 || x.ProposedPhoneNumberPosition == '\u0002'
                                 || x.ProposedPhoneNumberPosition == '\u0003')
                        .Select(x => (uint)x.PatientId).ToList(),
                    (recordToChange) =>
                    {
                        recordToChange.IsSMS = dico[recordToChange.etCiv.numero];
                        return recordToChange;
                    }
                    );
            }
        }

        /// <summary>
        /// extrait l'information tel3 de la zone variable caldelixClients2Data de la struct caldelixClients2 (par defaut)
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private string ExtractTel3(caldelixClients2Data? data)
        {
            // A null record (no Client2 record for the patient) gives a null Tel3, which the
            // callers treat as no number.
            if (data == null)
            {
                return null;
            }
            // Tel3 is read from the variable-length zone of the Client2 record, not from a fixed
            // field.
            return ClientZoneVariable.GetTel3(data.Value);
        }
        #endregion
    }
}
