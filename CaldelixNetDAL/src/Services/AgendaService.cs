/*
 * Books, edits and removes appointments and loads them back as Rdv objects. Appointments are
 * stored as one day record per date and cabinet, holding a count and a list of appointment
 * entries. Add, Update and Remove each read that day record, rebuild its Rdv list with GetRdv,
 * check conflicts on the same chair, then write the whole day back through the day service.
 * Observation text lives in a separate store and is linked by NumeroRemarque. The load methods
 * query one cabinet or every cabinet from 1 to the practitioner count of the cabinet record, and
 * each synchronous variant blocks on its async one.
 */
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldelixNetDAL.Services.Abstract;

namespace CaldelixNetDAL.Services
{
    public class AgendaService : IAgendaService
    {
        #region private members
        /// <summary>
        /// Only used to build the three helper services in the first constructor, so all of them
        /// share one storage backend.
        /// </summary>
        private IBtrieveService _caldelixService;
        /// <summary>
        /// May be null: every log call uses ?., so a missing logger only silences logging and the
        /// exceptions are still thrown.
        /// </summary>
        private ILogManager _logger;

        private IAgendaDayService _ageDayService = null;
        private IAgendaObsService _ageObsService = null;
        private ICabinetService _cabinetService = null;
        #endregion

        /// <summary>
        /// Capacity of one day record. Add compares with ==, so a day holding 150 entries refuses
        /// the next booking, while one holding 149 accepts it and reaches 150.
        /// </summary>
        private readonly int MAX_RDV = 150;

        #region ctor
        public AgendaService(IBtrieveService caldelixService, ILogManager logger)
        {
            _caldelixService = caldelixService;
            _logger = logger;
            _ageDayService = new AgendaDayService(_caldelixService, _logger);
            _ageObsService = new AgendaObsService(_caldelixService, _logger);
            _cabinetService = new CabinetService(_caldelixService, _logger);
        }

        /// <summary>
        /// Uses the given collaborators as they are; none of the arguments is checked for null.
        /// </summary>
        public AgendaService(IBtrieveService caldelixService,
                             ILogManager logger,
                             IAgendaDayService daySrv,
                             IAgendaObsService obsSrv,
                             ICabinetService cabSrv)
        {
            _caldelixService = caldelixService;
            _logger = logger;
            _ageDayService = daySrv;
            _ageObsService = obsSrv;
            _cabinetService = cabSrv;
        }
        #endregion

        #region methods

        public bool Add(Rdv item)
        {
            #region checkings
            // A null item or an unset date (DateTime.MinValue) returns false quietly, unlike the
            // later failures, which throw.
            if (item == null || item.DateRdv.Date == DateTime.MinValue) { return false; }

            // A null day means nothing is booked yet for that date and cabinet, which sends Add
            // down the insert branch.
            AgendaDayV3 day = _ageDayService.GetAgendaDay(item.DateRdv, (int)item.NumeroCabinet);
            var rdvs = new List<Rdv>();

            if (day != null && day.NombreRdv == MAX_RDV)
            {
                _logger?.Error($"AgendaService : Add : Limite maximum du nombre de rendez-vous pour une journée atteinte ({MAX_RDV}).");
                throw new Exception($"AgendaService : Add :Limite maximum du nombre de rendez-vous pour une journée atteinte ({MAX_RDV}).");
            }

            #endregion

            // The observation is created before the day is touched, so each later failure path
            // deletes it again by this number. If creation fails the number is 0, which readers
            // treat as no remark.
            item.NumeroRemarque = AddObservation(item.Observation);

            #region no day => insert
            if (day == null)
            {
                // A new day record starts with a count of 1 and the new entry as its only element.
                day = new AgendaDayV3() { DateRdv = item.DateRdv, NombreRdv = 1 };
                day.Rdvs.Add(item.RdvV3);

                if (!_ageDayService.Add(day, (int)item.NumeroCabinet))
                {
                    _logger?.Error("AgendaService: Add : erreur insertion nouveau rdv Day.");
                    RemoveObservation(item.NumeroRemarque);
                    throw new Exception("AgendaService: addRdv: erreur insertion nouveau rdv Day.");
                }
            }
            #endregion
            #region Day  => update
            else
            {
                // The rebuilt copies carry the day's date plus each entry's hour and minute, so
                // the checks below compare full date-times.
                rdvs = this.GetRdv((int)item.NumeroCabinet, day);

                rdvs.ForEach(x =>
                {
                    // Only entries on the same chair can conflict; bookings on other chairs of the
                    // cabinet never block.
                    if (x.NumeroFauteuil == item.NumeroFauteuil)
                    {
                        #region check heures
                        // hevauchement rdv existant
                        if (item.Duree != 0)
                        {
                            // The new range is tested against the existing range [start,
                            // start + Duree). For example, an existing 10:00 booking of 30 minutes
                            // rejects a 10:15 start, while a 10:30 start is accepted.
                            if((item.DateRdv.Ticks >= x.DateRdv.Ticks 
                                && item.DateRdv.Ticks < x.DateRdv.AddMinutes(x.Duree).Ticks)
                                || (x.Duree != 0 && item.DateRdv.Ticks < x.DateRdv.Ticks
                                    && item.DateRdv.AddMinutes(item.Duree).Ticks > x.DateRdv.Ticks)) 
                            {
                                // Reached when a timed start falls inside an existing entry, or
                                // starts before one and runs past its start. For example, 9:45 for
                                // 30 minutes ends at 10:15 and hits a 10:00 booking, while 9:30
                                // for 30 ends exactly at 10:00 and passes. An existing zero-length
                                // entry never blocks a timed one.
                                RemoveObservation(item.NumeroRemarque);
                                _logger?.Error($"AgendaService : Add : Chevauchement avec le rdv de {x.DateRdv.ToShortDateString()} à {x.DateRdv.ToShortTimeString()}");
                                // Throwing inside ForEach stops the scan at the first conflict,
                                // before the day record is written.
                                throw new Exception($"AgendaService : Add : Chevauchement avec le rdv de {x.DateRdv.ToShortDateString()} à {x.DateRdv.ToShortTimeString()}");
                            }
                        }
                        // un urgence existe déja à cette heure là
                        if (item.Duree == 0)
                        {
                            // A zero-length booking clashes with any entry on the same chair,
                            // timed or not, that starts in the same minute. For example, it is
                            // refused at 10:00 beside a 10:00 half-hour booking but accepted at
                            // 10:01.
                            if (item.DateRdv.Date == x.DateRdv.Date
                                    && item.DateRdv.Hour == x.DateRdv.Hour
                                    && item.DateRdv.Minute == x.DateRdv.Minute)
                            {
                                RemoveObservation(item.NumeroRemarque);

                                _logger?.Error($"Erreur addRdv: Il existe déja une urgence à cette heure {x.DateRdv.ToShortDateString()} à {x.DateRdv.ToShortTimeString()}");
                                throw new Exception($"Erreur addRdv: Il existe déja une urgence à cette heure {x.DateRdv.ToShortDateString()} à {x.DateRdv.ToShortTimeString()}");
                            }
                        }
                        #endregion
                    }
                });
                // Writes through the list indexer at index NombreRdv, so Rdvs must already hold an
                // element there; the count is raised only after the slot is filled.
                day.Rdvs[day.NombreRdv] = item.RdvV3;
                day.NombreRdv++;

                // The whole day record is written back; if the write fails, the observation
                // created above is removed before throwing.
                if (!_ageDayService.UpdateAgendaDay(day, (int)item.NumeroCabinet))
                {
                    _logger?.Error("AgendaService: Add : erreur insertion nouveau rdv Day (UpdateAgendDay).");
                    RemoveObservation(item.NumeroRemarque);
                    throw new Exception("AgendaService: Add: erreur insertion nouveau rdv Day  (UpdateAgendDay).");
                }

            }
            #endregion

            return true;
        }

        /// <summary>
        /// clé : DateRdv
        /// </summary>
        public bool Update(Rdv item)
        {
            // Uses the same guard as Add: a null item or an unset date returns false without
            // touching storage.
            if (item == null || item.DateRdv.Date == DateTime.MinValue) { return false; }

            AgendaDayV3 day = _ageDayService.GetAgendaDay(item.DateRdv, (int)item.NumeroCabinet);

            // day not exist
            if (day == null)
            {
                // A missing day throws, whereas a missing appointment inside an existing day only
                // returns false.
                _logger?.Error("AgendaService: Update : la journée du rdv n'existe pas.");
                throw new Exception($"AgendaService: Update : la journée du rdv n'existe pas.");
            }

            var rdvs = this.GetRdv((int)item.NumeroCabinet, day);

            // The appointment is keyed on its exact DateRdv plus chair, so this method cannot move
            // the start time.
            var existingRdv = rdvs.Find(r => r.DateRdv == item.DateRdv
                                     && r.NumeroFauteuil == item.NumeroFauteuil);

            if (existingRdv == null)
            {
                _logger?.Error("AgendaService: Update: le rdv à modifier n'existe pas dans la journée.");
                return false;
            }
            // A result of 0 means the existing remark was edited in place and its number is kept;
            // a nonzero result is a newly created remark whose number replaces it.
            uint newObs = UpdateObservation(item.NumeroRemarque, item.Observation);
            if (newObs > 0)
            {
                item.NumeroRemarque = newObs;
            }

            // Scans the stored entries, limited to the first NombreRdv, rather than the rebuilt
            // rdvs, so each x.DateRdv here is the value as stored.
            day.Rdvs
                .Where((r, n) => n < day.NombreRdv)
                .ToList()
                .ForEach(x =>
                {
                    #region overlapping check
                    // A timed item is refused when its start lies inside another entry on the same
                    // chair. The entry whose start ticks equal the item's is skipped, since that
                    // is the one being edited. Only the item's start point is tested here.
                    if ((item.Duree != 0
                         && x.NumeroFauteuil == item.NumeroFauteuil)
                       
                         && (item.DateRdv.Ticks != x.DateRdv.Ticks)
                         && (item.DateRdv.Ticks >= x.DateRdv.Ticks
                             && item.DateRdv.Ticks < x.DateRdv.AddMinutes(x.Duree).Ticks))
                       {
                        throw new Exception($"AgendaService: Update: Chevauchement avec le rdv de {x.DateRdv.ToShortDateString()} à {x.DateRdv.ToShortTimeString()}");
                    }
                    #endregion

                    #region editing urgency check
                    // This matches only entries whose ticks differ from the item's but share its
                    // date, hour and minute, which means they differ in seconds or less. This test
                    // looks at every chair.
                    if (item.Duree == 0
                        && item.DateRdv.Ticks != x.DateRdv.Ticks 
                        && item.DateRdv.Date == x.DateRdv.Date
                        && item.DateRdv.Hour == x.DateRdv.Hour
                        && item.DateRdv.Minute == x.DateRdv.Minute)
                    {
                        throw new Exception($"AgendaService: Update: Il existe déja une urgence à cette heure {x.DateRdv.ToShortDateString()} à {x.DateRdv.ToShortTimeString()}");
                    }
                    #endregion
                });
           
            // existingRdv belongs to the rdvs list, so editing it here changes what is written back when
            // the day is rebuilt from rdvs below.
            existingRdv.Duree = item.Duree;
            // DateRdv is not copied because it is the lookup key. The chair is copied, so an entry
            // can move to another chair at the same start.
            existingRdv.NumeroFauteuil = item.NumeroFauteuil;
            existingRdv.NumeroCabinet = item.NumeroCabinet;
            existingRdv.NumeroClient = item.NumeroClient;
            existingRdv.NomClient = item.NomClient;
            existingRdv.PrenomClient = item.PrenomClient;
            existingRdv.RdvV3.NumeroRemarque = item.NumeroRemarque;
            // The remark bytes are replaced with a fresh list filled from the item's, instead of
            // sharing the item's list.
            existingRdv.RdvV3.DataRemarqueRdv = new List<byte>();
            existingRdv.RdvV3.DataRemarqueRdv.AddRange(item.RdvV3.DataRemarqueRdv);
            existingRdv.RdvV3.FlagsRdv = item.RdvV3.FlagsRdv;
            existingRdv.RdvV3.Colors = item.RdvV3.Colors;

            // The entry count is unchanged by an edit, so NombreRdv is left as it was.
            day.Rdvs = rdvs.Select(x => x.RdvV3).ToList();
            if (!_ageDayService.UpdateAgendaDay(day, (int)item.NumeroCabinet))
            {
                _logger?.Error("AgendaService: Update: maj rdv failed.");
                throw new Exception($"AgendaService: Update: maj rdv failed.");
            }
            return true;
        }

        public bool Remove(Rdv item)
        {
            if (item == null || item.DateRdv.Date == DateTime.MinValue) { return false; }

            AgendaDayV3 day = _ageDayService.GetAgendaDay(item.DateRdv, (int)item.NumeroCabinet);

            if (day == null)
            {
                _logger?.Error("AgendaService: Remove : la journée du rdv n'existe pas.");
                throw new Exception($"AgendaService: Update : la journée du rdv n'existe pas.");
            }

            var rdvs = this.GetRdv((int)item.NumeroCabinet, day);

            var existingRdv = rdvs.Find(r => r.DateRdv == item.DateRdv
                                     && r.NumeroFauteuil == item.NumeroFauteuil);

            // An empty list already implies a null match; either way, a missing entry returns
            // false rather than throwing.
            if (rdvs.Count == 0 || existingRdv == null)
            {
                _logger?.Error("AgendaService: Remove :  le rdv à supprimer n'existe pas dans la journée.");
                return false;
            }

            // Only the first entry matching both date and chair is removed.
            rdvs.Remove(existingRdv);

            // After this step Rdvs holds exactly NombreRdv entries, because the list is rebuilt
            // from the shortened rdvs.
            day.NombreRdv--;
            day.Rdvs = rdvs.Select(x => x.RdvV3).ToList();

            // Removing the last entry deletes the day record itself, so a later Add for that date
            // goes through the insert branch.
            if (day.NombreRdv <= 0)
            {
                if (!_ageDayService.RemoveAgendaDay(day, (int)item.NumeroCabinet))
                {
                    _logger?.Error("AgendaService: Remove : delete day failed.");
                    throw new Exception($"AgendaService: Remove : delete day failed.");
                }
            }
            else
            {
                if (!_ageDayService.UpdateAgendaDay(day, (int)item.NumeroCabinet))
                {
                    _logger?.Error("AgendaService: Remove: delete rdv failed.");
                    throw new Exception($"AgendaService: Remove: delete rdv failed.");
                }
            }

            return true;
        }

        public async Task<List<Rdv>> LoadCabinetAgendaAsync(int cabinet,
                                                            DateTime? startingFrom = null,
                                                            DateTime? endingAt = null)
        {
            // StartNew runs the blocking day-service reads on a pool thread, and the awaited value
            // is the list built by the lambda.
            return await Task.Factory.StartNew(() =>
            {
                var rdvs = new List<Rdv>();
                List<AgendaRdvV3> tmp;

                // With both bounds null, every entry of the cabinet is loaded. If either bound is
                // set, both are passed on, so an open end stays null for the day service.
                if (!startingFrom.HasValue && !endingAt.HasValue)
                {
                    tmp = _ageDayService.GetAllRdv(cabinet);
                } else
                {
                    tmp = _ageDayService.GetRdvCabinetBetweenDate(cabinet, startingFrom, endingAt);
                } 

               
                // Each entry with a remark number costs one more observation lookup, made through
                // GetRdvFromRdvV3.
                tmp.ForEach(x =>
                {
                    rdvs.Add(GetRdvFromRdvV3(cabinet, x));
                });
                return rdvs;
            });
        }

        public List<Rdv> LoadCabinetAgenda(int cabinet,
                                           DateTime? startingFrom = null,
                                           DateTime? endingAt = null)
        {
            // Blocks the caller until the async load ends. A failure inside reaches the caller
            // wrapped in an AggregateException from Wait.
            var task = Task.Run(async () => { return await LoadCabinetAgendaAsync(cabinet, startingFrom, endingAt); });
            task.Wait();
            return task.Result;
        }

        public async Task<List<Rdv>> GetRdvPatientAsync(uint idPatient,
                                                        int? cabinet = null,
                                                        DateTime? startingFrom = null,
                                                        DateTime? endingAt = null)
        {
            var rdvs = new List<Rdv>();
            if (!cabinet.HasValue)
            {
                // Without a cabinet argument, cabinets are numbered 1 to the practitioner count
                // and all of them are queried together.
                CabinetDentaireV3 cab = _cabinetService.GetCabinet();
                if (cab == null) { throw new Exception("Erreur lecture repo cabinet GetCabinet"); }

                // No practitioners yields null, not an empty list, so callers must check for null.
                if (cab.Praticiens.Count == 0) { return null; }
                var tasks = new Task<List<AgendaRdvV3>>[cab.Praticiens.Count];
                for (int i = 1; i <= cab.Praticiens.Count; ++i)
                {
                    tasks[i - 1] = _ageDayService.GetRdvPatientCabinetAsync(idPatient, i, startingFrom, endingAt);
                }

                // WhenAll keeps array order, so task[i] holds the results of cabinet i + 1.
                var task = await Task.WhenAll(tasks);
                for (int i = 0; i < cab.Praticiens.Count; ++i)
                {
                    // The lambda captures the loop variable i. This works only because AddRange
                    // enumerates the Select within the same iteration.
                    rdvs.AddRange(task[i].Select(r => GetRdvFromRdvV3(i + 1, r)));
                }
            } else
            {
                var patientRdvs = await _ageDayService.GetRdvPatientCabinetAsync(idPatient, (int)cabinet, startingFrom, endingAt);

                // A null result from the day service is skipped, so this branch returns an empty
                // list rather than null.
                if (patientRdvs != null)
                {
                    rdvs.AddRange(patientRdvs.Select(x => GetRdvFromRdvV3((int)cabinet, x)));
                }
            }

            // Results from all queried cabinets are merged and returned newest first.
            return rdvs.OrderByDescending(x => x.DateRdv).ToList();
        }

        public List<Rdv> GetRdvPatient(uint idPatient,
                                       int? cabinet = null,
                                       DateTime? startingFrom = null,
                                       DateTime? endingAt = null)
        {
            var task = Task.Run(async () => { return await GetRdvPatientAsync(idPatient, cabinet, startingFrom, endingAt); });
            task.Wait();
            return task.Result;
        }

        public List<Rdv> LoadFullAgenda(DateTime? startingFrom = null,
                                        DateTime? endingAt = null)
        {
            var task = Task.Run(async () => { return await LoadFullAgendaAsync(startingFrom, endingAt); });
            task.Wait();
            return task.Result;
        }

        public async Task<List<Rdv>> LoadFullAgendaAsync(DateTime? startingFrom = null,
                                                         DateTime? endingAt = null)
        {
            // Uses the same numbering as GetRdvPatientAsync: one load per practitioner, cabinets 1
            // to N, all started before any is awaited.
            CabinetDentaireV3 cab = _cabinetService.GetCabinet();
            if (cab == null) { throw new Exception("Erreur lecture cabinet GetCabinet"); }

            // No practitioners yields null rather than an empty list.
            if (cab.Praticiens.Count == 0) { return null; }
            var rdvs = new List<Rdv>();
            var tasks = new Task<List<Rdv>>[cab.Praticiens.Count];
            for (int i = 1; i <= cab.Praticiens.Count; ++i)
            {
                tasks[i - 1] = LoadCabinetAgendaAsync(i, startingFrom, endingAt);
            }

            var task = await Task.WhenAll(tasks);

            // Results are concatenated in cabinet order and left unsorted.
            for (int i = 0; i < cab.Praticiens.Count; ++i)
            {
                rdvs.AddRange(task[i]);
            }

            return rdvs;
        }
        #endregion

        #region helpers

        /// <summary>Interprète les RdvV3 d'une journée en claas Rdv  </summary>
        /// <param name="numCab">numéro du cabinet ds le cas particuler de la réplication d'un rdv</param>
        private List<Rdv> GetRdv(int numCab, AgendaDayV3 day)
        {
            var rdvs = new List<Rdv>();
            DateTime currentDay = day.DateRdv;
            // Only the first NombreRdv entries count. Extra elements of Rdvs are ignored, and too
            // few would make the indexer throw.
            for (int i = 0; i < day.NombreRdv; i++)
            {
                var rdv = GetRdvFromRdvV3(numCab, day.Rdvs[i]);
                // The time is rebuilt as the day's DateRdv plus the entry's hour and minute, so
                // seconds and the entry's own date part are dropped. For example, an entry at
                // 14:05:30 on a day based at midnight becomes 14:05 that day.
                rdv.DateRdv = currentDay.AddHours(day.Rdvs[i].DateRdv.Hour)
                                      .AddMinutes(day.Rdvs[i].DateRdv.Minute);

                rdvs.Add(rdv);
            }

            return rdvs;
        }

        /// <param name="numCab">numéro du cabinet ds le cas particuler de la réplication d'un rdv</param>
        private Rdv GetRdvFromRdvV3(int numCab, AgendaRdvV3 rdvV3)
        {
            var rdv = new Rdv();
            // The cabinet number comes from the caller, not from the stored entry.
            rdv.NumeroCabinet = (uint)numCab;
            rdv.DateRdv = rdvV3.DateRdv;

            rdv.Duree = rdvV3.Duree;
            rdv.NumeroFauteuil = rdvV3.NumeroFauteuil;
            rdv.NumeroClient = rdvV3.NumeroClient;
            rdv.NomClient = rdvV3.NomPatient;
            rdv.PrenomClient = rdvV3.PrenomPatient;

            rdv.RdvV3.FlagsRdv = rdvV3.FlagsRdv;
            rdv.Colors = rdvV3.Colors;
            rdv.DelaiSMS = rdvV3.DelaiSMS;
            rdv.TelephoneSMS = rdvV3.TelephoneSMS;

            // The remark number is copied from the rdvV3 parameter into rdv.RdvV3, then read
            // from rdv.RdvV3.
            rdv.RdvV3.NumeroRemarque = rdvV3.NumeroRemarque;
            // The remark bytes are copied last, so a remark kept in the old plain-text form keeps
            // its text instead of being overwritten by the fields of the packed form set above.
            rdv.RdvV3.DataRemarqueRdv = new List<byte>();
            rdv.RdvV3.DataRemarqueRdv.AddRange(rdvV3.DataRemarqueRdv.ToList());
            // A remark number of 0 means no observation, so no lookup is made and Observation is
            // not set here.
            if (rdv.RdvV3.NumeroRemarque > 0)
            {
                rdv.RdvV3.Observation = this.GetObservation(rdv.RdvV3.NumeroRemarque);
            }
            return rdv;
        }

        #endregion helpers

        #region AgendaObs
        private string GetObservation(uint numObservaton)
        {
            var obs = _ageObsService.GetSingle(numObservaton);
            // A missing observation yields an empty string rather than null.
            if (obs != null) { return obs.Observation; }
            return "";
        }

        private uint AddObservation(string observation)
        {
            // Numero starts at 0 and is read back from this same object after Add, so the returned
            // number is whatever Add writes into it.
            AgendaObs obs = new AgendaObs() { Numero = 0, Observation = observation };

            if (!_ageObsService.Add(obs))
            {
                _logger?.Error("AgendaService: Erreur de création d'une observation");
                // 0 stands both for a failure and for no remark, so callers cannot tell the two
                // apart.
                return 0;
            }

            return obs.Numero;
        }

        private bool RemoveObservation(uint numObs)
        {
            // Only Numero is set on the object passed to Remove. Callers in this class ignore the
            // result, so a failed cleanup is only logged.
            var retVal = _ageObsService.Remove(new AgendaObs { Numero = numObs });
            if (!retVal)
            {
                _logger?.Error("AgendaService: RemoveObservation: erreur à la supression d'une observation");
            }
            return retVal;
        }

        /// <summary> met à jour une observation à partir du numero d'observation</summary>
        /// <param name="observation">observation</param>
        private uint UpdateObservation(uint numObs, string observation)
        {
            // recherche obs existante par le numero d'obs
            var obs = _ageObsService.GetSingle(numObs);
            // With no existing record, a new one is created and its number returned, or 0 if
            // creating it fails.
            if (obs == null) { return (uint)AddObservation(observation); }

            // mise à jours observation
            obs.Observation = observation;

            if (!_ageObsService.Update(obs))
            {
                _logger?.Error("AgendaService: UpdateObservation: erreur sur update observation");
                throw new Exception("AgendaService: UpdateObservation: erreur sur update observation");
            }
            // Returning 0 tells Update to keep the current remark number, since the record was
            // edited in place.
            return 0;
        }

        #endregion
    }
}
