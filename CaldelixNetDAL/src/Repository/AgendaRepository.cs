/*
 * Reads and writes a practice's appointments, the free-text observations attached to them, and the
 * agenda settings of each cabinet. Appointments sit in one Btrieve-backed file per cabinet, with
 * one record per day keyed by a short day number; that record holds a count and a fixed array of
 * appointment slots. Add, update and remove each open the file and read the day. They rebuild the
 * day as an AgendaDayV3 plus a list of Rdv, check for overlaps, and write the whole day back, or
 * delete it. Observations live in a separate file keyed by number: appointment writes create,
 * rewrite or delete the matching observation, and reads fetch its text. Work hours, special days,
 * treatment slots and act colours come from a per-cabinet INI file, with the INI of index 0 used
 * as a fallback for hours and colours.
 */
using CaldelixNetDAL.CaldelixNetException;
using CaldelixNetDAL.Helpers;
using CaldelixNetLib.Btrieve;
using CaldelixNetLib.Converter;
using static CaldelixNetLib.Interop.InteropBtrieve;
using CalbeVo.Diagnostic;
using CalbeVo.File;
using PeltaTro.EntitiesV3;
using PeltaTro.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace CaldelixNetDAL.Repository
{
    /// <summary>
    /// Holds no state besides the logger. Every operation builds, opens and closes its own file
    /// handle, so calls do not depend on each other's order.
    /// </summary>
    public class AgendaRepository : IGenericDataRepository<Rdv>
    {
        /// <summary>
        /// Added to an observation's Longueur to form the record length passed to both the insert
        /// and the update of an observation record.
        /// </summary>
        private static readonly int SIZE_FIXE = 36;

        /// <summary>
        /// Optional. Every use goes through the null-conditional operator, so a repository built
        /// without a logger still works and simply logs nothing.
        /// </summary>
        private readonly ILogManager _logger;

        /// <summary>
        /// Internal, so instances are created from inside this assembly; the logger defaults to
        /// null.
        /// </summary>
        internal AgendaRepository(ILogManager logger = null)
        {
            _logger = logger;
        }

        #region IGenericDataRepository
        public bool Add(Rdv item)
        {
            // addRdv only mutates the object and never reassigns the reference, so callers of
            // either overload see the observation number that the add assigns to NumeroRemarque.
            return Add(ref item);
        }

        public bool Add(ref Rdv item)
        {
            return addRdv(ref item);
        }

        public bool Remove(Rdv item)
        {
            // Returns false only for a null item or an empty date. A missing day or appointment
            // still returns true, and other failures throw.
            return removeRdv(item);
        }

        public bool Update(Rdv item)
        {
            // Returns false for a null item or an empty date. A stored appointment with a
            // different time, duration or chair is treated as not found, and true is returned
            // without writing anything.
            return updateRdv(item);
        }
        #endregion

        #region Public
        #region Rendez-vous
        /// <summary>
        /// Blocks on the async version through Result, so any exception from a per-cabinet load
        /// arrives wrapped in an AggregateException.
        /// </summary>
        public List<Rdv> LoadFullAgenda(uint? cabinet = null, DateTime? startingFrom = null, DateTime? endingAt = null)
        {
            return LoadFullAgendaAsync(cabinet, startingFrom, endingAt).Result;
        }

        /// <summary>
        /// Blocking wrapper over the single-cabinet day read. A day with no record gives an empty
        /// list.
        /// </summary>
        public List<Rdv> GetRdvCabinetFromDay(uint numCab, DateTime date)
        {
            return getRdvCabinetFromDay(numCab, date).Result;
        }

        /// <summary>
        /// Reads the cabinet description first, because the number of practitioners decides how
        /// many agenda files are read. Cabinets are numbered from 1 up to that count: with 3
        /// practitioners, files 1, 2 and 3 are loaded on concurrent tasks and concatenated in that
        /// order. The date bounds are passed unchanged to each cabinet load.
        /// </summary>
        public async Task<List<Rdv>> LoadFullAgendaAsync(uint? cabinet = null, DateTime? startingFrom = null, DateTime? endingAt = null)
        {
            CabinetDentaireV3 cab = CaldelixNetDALManager.CabinetRepo.GetCabinet();

            if (cab == null)
            {
                throw new DALException("Erreur lecture repo cabinet GetCabinet");
            }

            //Ok s'il n'y a aucun praticien déclaré
            if (cab.Praticiens.Count == 0)
            {
                // Returns null rather than an empty list when no practitioner is declared, so
                // callers must test for null before iterating.
                return null;
            }

            if (cabinet != null)
            {
                // An explicit cabinet number is used as given and is not compared with the
                // practitioner count.
                return await loadCabinetAgenda((uint)cabinet, startingFrom, endingAt);
            }

            var result = new List<Rdv>();
            // Slot i - 1 of the array holds cabinet i, which keeps the merged result ordered by
            // cabinet.
            Task<List<Rdv>>[] loading = new Task<List<Rdv>>[cab.Praticiens.Count];
            for (uint i = 1; i <= cab.Praticiens.Count; i++)
            {
                loading[i - 1] = loadCabinetAgenda(i, startingFrom, endingAt);
            }

            // WhenAll returns results in array order. If any cabinet load throws, for example
            // because its file cannot be opened, the await rethrows and no partial list is
            // returned.
            var rdvss = await Task.WhenAll(loading);
            for (int i = 0; i < rdvss.Count(); i++)
            {
                var rdvs = rdvss[i];
                // Skips a null result from a cabinet load, so the merged list contains only real
                // appointment lists.
                if (rdvs != null)
                    result.AddRange(rdvs);
            }

            return result;
        }

        public List<Rdv> GetRdvAllCabinetFromDay(DateTime date)
        {
            return GetRdvAllCabinetFromDayAsync(date).Result;
        }

        /// <summary>
        /// Same fan-out as LoadFullAgendaAsync, but each task reads one exact day key. A cabinet
        /// with no record for that day contributes an empty list, not null, which is why the merge
        /// below needs no null test.
        /// </summary>
        public async Task<List<Rdv>> GetRdvAllCabinetFromDayAsync(DateTime date)
        {
            CabinetDentaireV3 cab = CaldelixNetDALManager.CabinetRepo.GetCabinet();

            if (cab == null)
            {
                throw new DALException("Erreur lecture repo cabinet GetCabinet");
            }

            //Ok s'il n'y a aucun praticien déclaré
            if (cab.Praticiens.Count == 0)
            {
                // No practitioners gives null here as well, not an empty list.
                return null;
            }

            List<Rdv> result = new List<Rdv>();
            Task<List<Rdv>>[] gettingRdv = new Task<List<Rdv>>[cab.Praticiens.Count];

            for (uint i = 1; i <= cab.Praticiens.Count; i++)
            {
                gettingRdv[i - 1] = getRdvCabinetFromDay(i, date);
            }
            var rdvss = await Task.WhenAll(gettingRdv);
            for (int i = 0; i < cab.Praticiens.Count; i++)
            {
                result.AddRange(rdvss[i]);
            }

            return result;
        }
        #endregion

        #region Observation
        /// <summary>
        /// Returns null when the observation cannot be read; the failure status is logged by the
        /// private helper.
        /// </summary>
        public AgendaObs GetObservation(uint numObs)
        {
            return getObservation(numObs);
        }

        /// <summary>
        /// Appends a new observation record and returns its number. That number is one more than
        /// the highest number already stored.
        /// </summary>
        public uint AddObservation(string observation)
        {
            return addObservation(observation);
        }

        /// <summary>
        /// Returns true on success and otherwise throws, including when the number does not exist.
        /// </summary>
        public bool RemoveObservation(uint numObservation) { return removeObservation(numObservation); }

        /// <summary>
        /// Failures surface as exceptions from updateObservation. When numObservation does not
        /// exist a new observation is created, and its number is not passed back through this bool.
        /// </summary>
        public bool UpdateObservation(uint numObservation, string observation)
        {
            return updateObservation(numObservation, observation) >= 0;
        }
        #endregion

        #region Paramétrage
        #region Work Time
        /// <summary>
        /// Reads the week's hours from the cabinet's own INI file. Only when all seven days are
        /// absent does it read the whole week from the file of index 0 instead. Days are never
        /// merged between the two files.
        /// </summary>
        public AgendaWorkTime GetWorkTime(uint cabinet)
        {
            var hrs = new IniFile(CaldelixNetDALManager.FILE_CABINET_INI((int)cabinet)).Extract<AgendaWorkTime>();

            if (hrs.Monday == null && hrs.Tuesday == null && hrs.Wednesday == null && hrs.Thursday == null
                && hrs.Friday == null && hrs.Saturday == null && hrs.Sunday == null)
                hrs = new IniFile(CaldelixNetDALManager.FILE_CABINET_INI(0)).Extract<AgendaWorkTime>();

            // Checked after the fallback, so this exception reports an extraction that yielded no
            // object at all.
            if (hrs == null)
                throw new Exception("Le paramétrage des horaires est invalide ou incomplet");

            // Any day still missing becomes a default AgendaWorkDay, so callers always receive
            // seven non-null days. For example, a file that defines only Monday gives Monday plus
            // six default days.
            hrs.Monday = hrs.Monday ?? new AgendaWorkDay();
            hrs.Tuesday = hrs.Tuesday ?? new AgendaWorkDay();
            hrs.Wednesday = hrs.Wednesday ?? new AgendaWorkDay();
            hrs.Thursday = hrs.Thursday ?? new AgendaWorkDay();
            hrs.Friday = hrs.Friday ?? new AgendaWorkDay();
            hrs.Saturday = hrs.Saturday ?? new AgendaWorkDay();
            hrs.Sunday = hrs.Sunday ?? new AgendaWorkDay();

            return hrs;
        }

        /// <summary>
        /// Requires all seven days; a null week or any null day throws before anything is written.
        /// Each day is serialized by WorkTimeConverter into section "Agenda" under its French day
        /// name, followed by a TRACE_ key. Keys are written one after another, Monday to Sunday.
        /// </summary>
        public void SetWorkTime(uint cabinet, AgendaWorkTime workTime)
        {
            if (workTime == null ||
                workTime.Monday == null || workTime.Tuesday == null || workTime.Wednesday == null || workTime.Thursday == null
                || workTime.Friday == null || workTime.Saturday == null || workTime.Sunday == null)
            {
                throw new Exception("Le paramétrage des horaires est invalide ou incomplet");
            }

            // Writes only to the cabinet's own file, even when GetWorkTime had fallen back to file
            // 0 for this cabinet.
            var fileIni = new CalbeVo.File.IniFile(CaldelixNetDALManager.FILE_CABINET_INI((int)cabinet));

            //Monday
            fileIni.IniWriteValue("Agenda", "Lundi", WorkTimeConverter.ToString(workTime.Monday));
            // The trace value is the local time of this write, down to milliseconds, taken
            // separately for each day.
            fileIni.IniWriteValue("Agenda", "TRACE_Lundi", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss:fff"));

            //Tuesday
            fileIni.IniWriteValue("Agenda", "Mardi", WorkTimeConverter.ToString(workTime.Tuesday));
            fileIni.IniWriteValue("Agenda", "TRACE_Mardi", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss:fff"));

            //Wednesday
            fileIni.IniWriteValue("Agenda", "Mercredi", WorkTimeConverter.ToString(workTime.Wednesday));
            fileIni.IniWriteValue("Agenda", "TRACE_Mercredi", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss:fff"));

            //Thursday
            fileIni.IniWriteValue("Agenda", "Jeudi", WorkTimeConverter.ToString(workTime.Thursday));
            fileIni.IniWriteValue("Agenda", "TRACE_Jeudi", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss:fff"));

            //Friday
            fileIni.IniWriteValue("Agenda", "Vendredi", WorkTimeConverter.ToString(workTime.Friday));
            fileIni.IniWriteValue("Agenda", "TRACE_Vendredi", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss:fff"));

            //Saturday
            fileIni.IniWriteValue("Agenda", "Samedi", WorkTimeConverter.ToString(workTime.Saturday));
            fileIni.IniWriteValue("Agenda", "TRACE_Samedi", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss:fff"));

            //Sunday
            fileIni.IniWriteValue("Agenda", "Dimanche", WorkTimeConverter.ToString(workTime.Sunday));
            fileIni.IniWriteValue("Agenda", "TRACE_Dimanche", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss:fff"));
        }
        #endregion

        #region Special Days
        /// <summary>
        /// Unlike work hours and colours, special days have no fallback to file 0; whatever the
        /// cabinet file yields is returned as is.
        /// </summary>
        public AgendaSpecialDays GetSpecialDays(uint cabinet)
        {
            var specialDays = new IniFile(CaldelixNetDALManager.FILE_CABINET_INI((int)cabinet)).Extract<AgendaSpecialDays>();

            return specialDays;
        }

        /// <summary>
        /// Reads the special days and the work hours, each from the INI files, and hands both to
        /// the extension, which derives the list of open and closed days.
        /// </summary>
        public List<WorkDayAMandPM> GetSpecialDaysLite(uint cabinet)
        {
            var specialDays = GetSpecialDays(cabinet);

            return specialDays.ExtractOpenAndClosedDaysFromConfiguration(GetWorkTime(cabinet));
        }

        /// <summary>
        /// Adds every day from startAt through endAt, or only startAt when endAt is null, to the
        /// special days of this kind.
        /// </summary>
        public void AddSpecialDaysInPeriod(uint cabinet, DateTime startAt, DateTime? endAt, ESpecialDayKind kind)
        {
            DoActionOnSpecialDaysInPeriod(cabinet, startAt, endAt, kind, false);
        }

        /// <summary>
        /// Same range rules as the add, but removes the days instead.
        /// </summary>
        public void RemoveSpecialDaysInPeriod(uint cabinet, DateTime startAt, DateTime? endAt, ESpecialDayKind kind)
        {
            DoActionOnSpecialDaysInPeriod(cabinet, startAt, endAt, kind, true);
        }

        /// <summary>
        /// removeOrAdd set to true means remove and false means add. The method collects every
        /// existing date of the requested kind and applies the change day by day over an inclusive
        /// range. It then writes back one SpecialDays object of that kind.
        /// </summary>
        private void DoActionOnSpecialDaysInPeriod(uint cabinet, DateTime startAt, DateTime? endAt, ESpecialDayKind kind, bool removeOrAdd)
        {
            DateTime endAtComputed;

            // With no end date the range is the start day alone. With an end date the loop runs
            // through the end day.
            if (endAt == null)
                endAtComputed = startAt.Date; //Pas de précisions de fin --> 1j
            else
                endAtComputed = ((DateTime)endAt).Date;//Fin de intervalle renseigné

            // Comparing with a null endAt is false, so a single-day request is never swapped. A
            // request from the 12th to the 10th becomes the 10th to the 12th, with the loop bound
            // moved to the 12th.
            if (startAt > endAt)
            {
                DateTime tmp = startAt;
                startAt = (DateTime)endAt; endAt = tmp;
                endAtComputed = tmp.Date;
            }

            // A start later than midnight on 1 January two years ahead throws, and so does an end
            // earlier than 1 January two years back. With a null endAt the second comparison is
            // false, so only the start is checked.
            if (startAt > new DateTime(DateTime.Now.Year + 2, 1, 1) || endAt < new DateTime(DateTime.Now.Year - 2, 1, 1))
                throw new ArgumentException("Les jours spéciaux ne peuvent pas être définis à +2 ans ou -2ans");

            //Récupération de tous les spécials jours existants sur ce type spécial kind
            AgendaSpecialDays specialDays = GetSpecialDays(cabinet);

            var existingDays = new List<DateTime>();

            // Reflection reads every property, and every value that is a SpecialDays of the same
            // kind contributes its dates. The same date found in two properties therefore appears
            // twice in the list.
            foreach (var property in specialDays.GetType().GetProperties())
            {
                SpecialDays sd = property.GetValue(specialDays) as SpecialDays;
                if (sd != null && sd.Kind == kind && sd.Days != null)
                    existingDays.AddRange(sd.Days);
            }

            //Ajout ou suppression des jours demandés
            for (DateTime d = startAt.Date; d <= endAtComputed; d = d.AddDays(1))
            {
                if (!removeOrAdd)
                {
                    // A date already present is not added again, so repeating the same add leaves
                    // the list unchanged.
                    if (!existingDays.Contains(d.Date))
                        existingDays.Add(d.Date);
                }
                else
                {
                    // Only dates already present are removed, and every occurrence of the date
                    // is dropped.
                    if (existingDays.Contains(d.Date))
                        existingDays.RemoveAll(x => x == d.Date);
                }
            }

            //Recréation d'un jour spécial unique pour poster à l'instant
            var newSd = new SpecialDays() { Days = existingDays, Kind = kind };

            //Génération
            var serializeDictionnary = WorkTimeConverter.ToString(newSd);

            //Envoi dans le fichier de configuration du cabinet
            var fileIni = new CalbeVo.File.IniFile(CaldelixNetDALManager.FILE_CABINET_INI((int)cabinet));
            // Each pair becomes one key in section "Agenda". That key is the kind's text from
            // AgendaSpecialDays.ToString, a space, and the pair's key.
            foreach (var obj in serializeDictionnary)
            {
                fileIni.IniWriteValue("Agenda", AgendaSpecialDays.ToString(newSd.Kind) + " " + obj.Key, obj.Value);
            }
        }
        #endregion

        #region TreatmentSlots
        /// <summary>
        /// Reads the treatment slots straight from the cabinet file, with no fallback to file 0.
        /// </summary>
        public AgendaTreatementsSlots GetTreatmentSlots(uint cabinet)
        {
            var treatmentSlots = new IniFile(CaldelixNetDALManager.FILE_CABINET_INI((int)cabinet)).Extract<AgendaTreatementsSlots>();

            return treatmentSlots;
        }

        /// <summary>
        /// Returns the bool reported by IniFile.Serialize for the cabinet file.
        /// </summary>
        public bool SetTreatmentSlots(uint cabinet, AgendaTreatementsSlots slots)
        {
            var treatmentSlots = new IniFile(CaldelixNetDALManager.FILE_CABINET_INI((int)cabinet)).Serialize<AgendaTreatementsSlots>(slots);

            return treatmentSlots;
        }
        #endregion

        #region Couleurs des actes
        /// <summary>
        /// Iterator method, so no file is read until the result is enumerated, and each new
        /// enumeration reads the INI files again. The non-null colours come out in the fixed order
        /// Maron through Blanc.
        /// </summary>
        public IEnumerable<AgendaCouleurActe> GetCouleursActes(uint cabinet)
        {
            var couleurActes = new IniFile(CaldelixNetDALManager.FILE_CABINET_INI((int)cabinet)).Extract<AgendaCouleurActeForReading>();

            //On vérifie qu'au moins une valeur est renseignée
            //Le fichier peut être absent, et dans ce cas toute les propriétés sont à nul, on renvoi le fichier par défaut
            bool hasValue = false;
            // A null extraction leaves hasValue false, which leads to the same fallback as a file
            // whose properties are all null.
            if (couleurActes != null)
            {
                foreach (var property in couleurActes.GetType().GetProperties())
                {
                    // Stops at the first non-null property, since one value is enough to keep the
                    // cabinet's own settings.
                    if (property.GetValue(couleurActes) != null)
                    {
                        hasValue = true;
                        break;
                    }
                }
            }

            if (!hasValue)
            {
                // Falls back to file 0 as a whole; cabinet and default colours are not mixed.
                couleurActes = new IniFile(CaldelixNetDALManager.FILE_CABINET_INI(0)).Extract<AgendaCouleurActeForReading>();
            }

            // Null colours are skipped, so a fallback file with no colours set produces an empty
            // sequence.
            if (couleurActes.Maron != null)
                yield return couleurActes.Maron;
            if (couleurActes.Bleu != null)
                yield return couleurActes.Bleu;
            if (couleurActes.Jaune != null)
                yield return couleurActes.Jaune;
            if (couleurActes.Bleu_clair != null)
                yield return couleurActes.Bleu_clair;
            if (couleurActes.Cyan_clair != null)
                yield return couleurActes.Cyan_clair;
            if (couleurActes.Noir != null)
                yield return couleurActes.Noir;
            if (couleurActes.Rouge != null)
                yield return couleurActes.Rouge;
            if (couleurActes.Vert != null)
                yield return couleurActes.Vert;
            if (couleurActes.Magenta != null)
                yield return couleurActes.Magenta;
            if (couleurActes.Cyan != null)
                yield return couleurActes.Cyan;
            if (couleurActes.Gris != null)
                yield return couleurActes.Gris;
            if (couleurActes.Gris_clair != null)
                yield return couleurActes.Gris_clair;
            if (couleurActes.Rouge_clair != null)
                yield return couleurActes.Rouge_clair;
            if (couleurActes.Vert_clair != null)
                yield return couleurActes.Vert_clair;
            if (couleurActes.Magenta_clair != null)
                yield return couleurActes.Magenta_clair;
            if (couleurActes.Blanc != null)
                yield return couleurActes.Blanc;
        }
        #endregion
        #endregion
        #endregion

        #region Private
        #region Rendez-vous
        /// <summary>
        /// Runs on a background task, which lets LoadFullAgendaAsync read several cabinets at once.
        /// It positions on the first day whose key is at least startDay, then walks forward with
        /// GetNext and converts each day record through getRdv. A missing start gives key 0, so
        /// reading begins at the first record. A missing end gives 0, which the loop treats as no
        /// upper limit.
        /// </summary>
        private async Task<List<Rdv>> loadCabinetAgenda(uint numCab, DateTime? startingFrom = null, DateTime? endingAt = null)
        {
            return await Task.Factory.StartNew<List<Rdv>>((Func<List<Rdv>>)delegate
            {
                List<Rdv> list = new List<Rdv>();
                CaldelixErrorEnum caldelixErrorEnum = CaldelixErrorEnum.Success;
                CaldelixFileBase<caldelixAgendaDay> caldelixFileBase = new CaldelixFileBase<caldelixAgendaDay>(string.Format(CaldelixNetDALManager.FILE_AGENDA_DAT, numCab), _logger);
                if (caldelixFileBase.Open() != 0)
                {
                    // An open failure throws a plain Exception naming the file, and does not use
                    // the DAL exception mapping.
                    throw new Exception("Erreur Open file:" + string.Format(CaldelixNetDALManager.FILE_AGENDA_DAT, numCab));
                }
                caldelixAgendaDay dataGet = default(caldelixAgendaDay);
                ushort startDay = (ushort)(startingFrom.HasValue ? startingFrom.Value.GetDateCourteV3() : 0);
                caldelixErrorEnum = caldelixFileBase.Index(CaldelixOperationEnum.CaldelixOpGetGreaterOrEqual, 0, ref dataGet, startDay);
                ushort endDay = (ushort)(endingAt.HasValue ? endingAt.Value.GetDateCourteV3() : 0);
                // When both bounds are given and the end is before the start, the end is moved up
                // to the start, so exactly that one day is read.
                if (startingFrom.HasValue && endingAt.HasValue && startDay > endDay)
                {
                    endDay = startDay;
                }
                // The loop stops at the first status other than Success, such as the end of the
                // file, or at the first day past endDay. Keys come back in ascending order along
                // the index, so later records would also be past the bound.
                while (caldelixErrorEnum == CaldelixErrorEnum.Success && (endDay <= 0 || dataGet.Jour <= endDay))
                {
                    list.AddRange(getRdv(numCab, dataGet));
                    caldelixErrorEnum = caldelixFileBase.Index(CaldelixOperationEnum.CaldelixOpGetNext, 0, ref dataGet);
                }
                caldelixFileBase.Close();
                return list;
            });
        }

        /// <summary>
        /// Turns one day record into Rdv objects. Jour counts the days after the fixed base date
        /// built below, so a Jour of 10 gives the day ten days after that base.
        /// </summary>
        private List<Rdv> getRdv(uint numCab, caldelixAgendaDay dataAgenda)
        {
            List<Rdv> list = new List<Rdv>();
            DateTime dateTime = new DateTime(1980, 1, 1);
            dateTime = dateTime.AddDays(dataAgenda.Jour);
            DateTime date = dateTime.Date;
            // Reads SizeConst from the MarshalAs attribute on the RDV member to learn the slot
            // array length, and uses 150 when no such attribute is found.
            MarshalAsAttribute marshalAsAttribute = typeof(caldelixAgendaDay).GetMember("RDV").FirstOrDefault()?.GetCustomAttributes(inherit: false).Where(delegate (object x)
            {
                return x is MarshalAsAttribute;
            })
            .FirstOrDefault() as MarshalAsAttribute;

            // A stored count larger than the array is clipped to the array length, so the loop
            // below stays inside RDV.
            dataAgenda.NbRDV = Math.Min(dataAgenda.NbRDV, marshalAsAttribute != null ? ((ushort)marshalAsAttribute.SizeConst) : ((ushort)150));

            for (int i = 0; i < dataAgenda.NbRDV; i++)
            {
                Rdv item = new Rdv
                {
                    NumeroCabinet = numCab,
                    DateRdv = date.AddHeureCourte(dataAgenda.RDV[i].Heure),
                    Duree = dataAgenda.RDV[i].Duree,
                    NumeroFauteuil = dataAgenda.RDV[i].Fauteuil,
                    NumeroClient = dataAgenda.RDV[i].Fiche,
                    NomClient = CaldelixHelper.GetString(dataAgenda.RDV[i].nom, true),
                    PrenomClient = CaldelixHelper.GetString(dataAgenda.RDV[i].prenom, true)
                };
                // The raw remark bytes are copied into a fresh list, so the Rdv does not share the
                // record's array.
                item.RdvV3.DataRemarqueRdv = new List<byte>();
                item.RdvV3.DataRemarqueRdv.AddRange(dataAgenda.RDV[i].RemarqRDV.ToList());
                item.RdvV3.FlagsRdv = dataAgenda.RDV[i].Flags;
                item.RdvV3.Colors = dataAgenda.RDV[i].Colors;
                // When the slot refers to an observation, its text is loaded from the observation
                // file, which is opened once for each such appointment. A missing observation
                // gives an empty text, and its status is logged.
                if (item.RdvV3.NumeroRemarque > 0)
                {
                    var obs = getObservation(item.RdvV3.NumeroRemarque);
                    item.RdvV3.Observation = obs != null ? obs.Observation : "";
                }
                list.Add(item);
            }

            return list;
        }

        /// <summary>
        /// Runs on a background task. A day that does not exist comes back from getAgendaDay with
        /// Jour 0 and gives an empty list.
        /// </summary>
        private async Task<List<Rdv>> getRdvCabinetFromDay(uint numCab, DateTime date)
        {
            return await Task.Factory.StartNew(() =>
            {
                caldelixAgendaDay dataAgenda = getAgendaDay(numCab, date);
                if (dataAgenda.Jour > 0)
                {
                    return getRdv(numCab, dataAgenda);
                }


                return new List<Rdv>();
            });
        }

        /// <summary>
        /// Reads exactly one day record by its short day number. A missing key returns the default
        /// struct, whose Jour of 0 callers test, rather than throwing. Other errors are logged and
        /// thrown, and the file is closed on every path after a successful open.
        /// </summary>
        private caldelixAgendaDay getAgendaDay(uint numCab, DateTime date)
        {
            CaldelixErrorEnum caldelixErrorEnum = CaldelixErrorEnum.Success;
            caldelixAgendaDay dataGet = default(caldelixAgendaDay);
            CaldelixFileBase<caldelixAgendaDay> caldelixFileBase = new CaldelixFileBase<caldelixAgendaDay>(string.Format(CaldelixNetDALManager.FILE_AGENDA_DAT, numCab), _logger);
            short openStatus = (short)caldelixFileBase.Open();
            if (openStatus != BtrieveConstants.STATUS_CODE_NO_ERROR)
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)openStatus, "Erreur getAgendaDay: Open file " + string.Format(CaldelixNetDALManager.FILE_AGENDA_DAT, numCab));
            ushort dateCourteV = date.GetDateCourteV3();
            caldelixErrorEnum = caldelixFileBase.Index(CaldelixOperationEnum.CaldelixOpGetEqual, 0, ref dataGet, dateCourteV);
            if (caldelixErrorEnum == CaldelixErrorEnum.KeyNotFound)
            {
                caldelixFileBase.Close();
                return default(caldelixAgendaDay);
            }
            if (caldelixErrorEnum != CaldelixErrorEnum.Success)
            {
                caldelixFileBase.Close();
                _logger?.Error("Erreur getAgendaDay: get failed. " + caldelixErrorEnum.ToString());
                throw CaldelixNetDALManager.GetCaldelixNetException(caldelixErrorEnum, "Erreur getAgendaDay: get failed. " + caldelixErrorEnum.ToString());
            }
            caldelixFileBase.Close();
            return dataGet;
        }

        /// <summary>
        /// Stores the short hour of DateRdv and the duration into the given slot.
        /// </summary>
        private void setRdv(caldelixAgendaRV caldelixItem, Rdv item)
        {
            caldelixItem.Heure = item.DateRdv.GetHeureCourteV3();
            caldelixItem.Duree = item.Duree;
        }

        /// <summary>
        /// After conversion, each slot's DateRdv holds only a time of day, so its ticks are added
        /// to the day's date. A day at midnight plus a slot at 09:30 gives that day at 09:30. Empty
        /// slots keep MinValue, which the sort in addRdv puts last.
        /// </summary>
        private AgendaDayV3 getAgendaDayFromCaldelix(caldelixAgendaDay dataAgenda)
        {
            var result = dataAgenda.ConversionCaldelixToNet<caldelixAgendaDay, AgendaDayV3>();

            //Reconstruction du DateTime complet
            result.Rdvs.ForEach(delegate (AgendaRdvV3 x)
            {
                if (x.DateRdv != DateTime.MinValue)
                {
                    x.DateRdv = result.DateRdv.AddTicks(x.DateRdv.Ticks);
                }
            });

            return result;
        }

        /// <summary>
        /// Returns false for a null item or an empty date. It reads the day with GetFirstEqual and
        /// treats a missing day as empty. It rejects a full day and creates the observation. It
        /// then either inserts a new day record or checks overlaps, appends the slot, re-sorts and
        /// updates the existing one. Each failure after the observation is written deletes that
        /// observation again.
        /// </summary>
        private bool addRdv(ref Rdv item)
        {
            if (item == null || item.DateRdv.Date == DateTime.MinValue)
            {
                return false;
            }
            CaldelixErrorEnum caldelixErrorEnum = CaldelixErrorEnum.Success;
            caldelixAgendaDay dataGet = default(caldelixAgendaDay);
            CaldelixFileBase<caldelixAgendaDay> caldelixAgenda = new CaldelixFileBase<caldelixAgendaDay>(string.Format(CaldelixNetDALManager.FILE_AGENDA_DAT, item.NumeroCabinet), _logger);
            short openStatus = (short)caldelixAgenda.Open();
            if (openStatus != BtrieveConstants.STATUS_CODE_NO_ERROR)
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)openStatus, "Erreur getAgendaDay: Open file " + string.Format(CaldelixNetDALManager.FILE_AGENDA_DAT, item.NumeroCabinet));
            ushort dateCourteV = item.DateRdv.GetDateCourteV3();
            caldelixErrorEnum = caldelixAgenda.Index(CaldelixOperationEnum.CaldelixOpGetFirstEqual, 0, ref dataGet, dateCourteV);
            // A missing day is not an error here: the struct is reset, so Jour becomes 0 and the
            // new-day branch below runs.
            if (caldelixErrorEnum == CaldelixErrorEnum.KeyNotFound)
            {
                dataGet = default(caldelixAgendaDay);
                caldelixErrorEnum = CaldelixErrorEnum.Success;
            }
            if (caldelixErrorEnum != CaldelixErrorEnum.Success)
            {
                caldelixAgenda.Close();
                caldelixAgenda.Index(CaldelixOperationEnum.CaldelixOpReleaseRecord, 0, ref dataGet, dateCourteV);
                _logger?.Error("Erreur addRdv: get day failed. " + caldelixErrorEnum.ToString());
                throw CaldelixNetDALManager.GetCaldelixNetException(caldelixErrorEnum, "Erreur addRdv: get day failed. " + caldelixErrorEnum.ToString());
            }

            // Compares the stored count with 150 directly and rejects any further appointment on
            // that day.
            if (dataGet.NbRDV == 150)
            {
                caldelixAgenda.Close();
                _logger?.Error("Erreur addRdv: get day failed. " + caldelixErrorEnum.ToString());
                throw new Exception("Limite maximum du nombre de rendez-vous pour une journée atteinte (150).");
            }

            // Creates an observation for every added appointment, even when its text is empty.
            // This is the first write, so a failure here leaves the agenda untouched.
            item.NumeroRemarque = addObservation(item.Observation);

            // Jour 0 marks a day that had no record, either from the reset above or from a zeroed
            // record.
            if (dataGet.Jour == 0)
            {
                var newDay = new AgendaDayV3();

                newDay.DateRdv = item.DateRdv;
                newDay.NombreRdv = 1;
                newDay.Rdvs.Add(item.RdvV3);

                dataGet = newDay.ConversionNetToCaldelix<AgendaDayV3, caldelixAgendaDay>();

                // The insert length covers the fixed part, exactly one slot, and two extra bytes.
                // Updates use the same formula with one slot per appointment.
                int posLagestItem = Marshal.SizeOf(typeof(caldelixAgendaFixe)) + Marshal.SizeOf(typeof(caldelixAgendaRV)) + 2;

                caldelixErrorEnum = caldelixAgenda.Index(CaldelixOperationEnum.CaldelixOpInsert, 0, posLagestItem, ref dataGet, dataGet.Jour);

                if (caldelixErrorEnum != CaldelixErrorEnum.Success)
                {
                    _logger?.Error("Erreur addRdv: insertion failed. " + caldelixErrorEnum.ToString());

                    caldelixAgenda.Close();
                    removeObservation(item.NumeroRemarque);
                    throw CaldelixNetDALManager.GetCaldelixNetException(caldelixErrorEnum, "Erreur addRdv: insertion failed. " + caldelixErrorEnum.ToString());
                }
            }
            else
            {
                // The record is read twice: as an AgendaDayV3, which is what gets written, and as
                // a list of Rdv, which is used only for the overlap checks.
                AgendaDayV3 newDay = getAgendaDayFromCaldelix(dataGet);
                // A ref parameter cannot be captured by an anonymous method, so the reference is
                // copied into a local for the delegate below.
                Rdv notRefItem = item;
                List<Rdv> agenda = getRdv(item.NumeroCabinet, dataGet);
                agenda.ForEach(delegate (Rdv x)
                {
                    if (x.NumeroFauteuil == notRefItem.NumeroFauteuil)
                    {
                        // Applies within the same chair and for a non-zero duration. The add is
                        // rejected when the new start falls inside an existing appointment, or
                        // when the new appointment starts earlier and ends after an existing one
                        // starts. With 10:00 for 30 minutes already booked, 10:15 is rejected,
                        // while 09:45 for 15 minutes ends at 10:00 and is accepted.
                        if (notRefItem.Duree != 0 && (notRefItem.DateRdv.Ticks >= x.DateRdv.Ticks && notRefItem.DateRdv.Ticks < x.DateRdv.AddMinutes(x.Duree).Ticks || (notRefItem.DateRdv.Ticks <= x.DateRdv.Ticks && notRefItem.DateRdv.AddMinutes(notRefItem.Duree).Ticks > x.DateRdv.Ticks)))
                        {
                            // Before throwing, the record is released, the file closed and the new
                            // observation deleted. The exception leaves ForEach and aborts the
                            // whole add.
                            caldelixAgenda.Index(CaldelixOperationEnum.CaldelixOpReleaseRecord, 0, ref dataGet, dataGet.Jour);
                            caldelixAgenda.Close();
                            removeObservation(notRefItem.NumeroRemarque);
                            throw new Exception("Erreur addRdv: Chevauchement avec le rdv de " + x.DateRdv.ToShortDateString() + " à " + x.DateRdv.ToShortTimeString());
                        }
                        // A zero-duration appointment is rejected when another one in the same
                        // chair starts on the same date, hour and minute; seconds are ignored.
                        if (notRefItem.Duree == 0 && ((notRefItem.DateRdv.Date == x.DateRdv.Date && notRefItem.DateRdv.Hour == x.DateRdv.Hour && notRefItem.DateRdv.Minute == x.DateRdv.Minute) || notRefItem.DateRdv == x.DateRdv))
                        {
                            caldelixAgenda.Index(CaldelixOperationEnum.CaldelixOpReleaseRecord, 0, ref dataGet, dataGet.Jour);
                            caldelixAgenda.Close();
                            removeObservation(notRefItem.NumeroRemarque);
                            throw new Exception("Erreur addRdv: Il existe déja une urgence à cette heure " + x.DateRdv.ToShortDateString() + " à " + x.DateRdv.ToShortTimeString());
                        }
                    }
                });

                // The new slot goes into the position right after the NombreRdv used ones, and
                // then the count is raised.
                newDay.Rdvs[newDay.NombreRdv] = item.RdvV3;
                newDay.NombreRdv++;
                // Sorts by chair, with chair 0 sorting as 15, then by full date and time with
                // empty slots last, then by duration. Chairs 2, 0 and 1 come out as 1, 2, 0.
                newDay.Rdvs = newDay.Rdvs.OrderBy(x => x.NumeroFauteuil > 0 ? x.NumeroFauteuil : 15).ThenBy(x => x.DateRdv != DateTime.MinValue ? x.DateRdv : DateTime.MaxValue).ThenBy(x => x.Duree).ToList();

                dataGet = newDay.ConversionNetToCaldelix<AgendaDayV3, caldelixAgendaDay>();

                // Length for the update: the fixed part, one slot per appointment now in the day,
                // and two bytes. With 3 appointments that is the fixed part plus 3 slots plus 2.
                int posGlobalItem = Marshal.SizeOf(typeof(caldelixAgendaFixe)) + Marshal.SizeOf(typeof(caldelixAgendaRV)) * newDay.NombreRdv + 2;

                caldelixErrorEnum = caldelixAgenda.Index(CaldelixOperationEnum.CaldelixOpUpdate, 0, posGlobalItem, ref dataGet, dataGet.Jour);
                if (caldelixErrorEnum != CaldelixErrorEnum.Success)
                {
                    caldelixAgenda.Index(CaldelixOperationEnum.CaldelixOpReleaseRecord, 0, ref dataGet, dataGet.Jour);
                    _logger?.Error("Erreur addRdv: update day failed. " + caldelixErrorEnum.ToString());

                    caldelixAgenda.Close();
                    removeObservation(item.NumeroRemarque);
                    throw CaldelixNetDALManager.GetCaldelixNetException(caldelixErrorEnum, "Erreur addRdv: update day failed. " + caldelixErrorEnum.ToString());
                }
            }
            caldelixAgenda.Close();
            return true;
        }

        /// <summary>
        /// An appointment is found by exact DateRdv and chair. A missing day or appointment is
        /// logged and returns true. When the last appointment goes, the whole day record is
        /// deleted; otherwise the remaining slots are written back. This file handle is built
        /// without the logger.
        /// </summary>
        private bool removeRdv(Rdv item)
        {
            if (item == null || item.DateRdv.Date == DateTime.MinValue)
            {
                return false;
            }
            CaldelixErrorEnum caldelixErrorEnum = CaldelixErrorEnum.Success;
            caldelixAgendaDay dataGet = default(caldelixAgendaDay);
            CaldelixFileBase<caldelixAgendaDay> caldelixAgenda = new CaldelixFileBase<caldelixAgendaDay>(string.Format(CaldelixNetDALManager.FILE_AGENDA_DAT, item.NumeroCabinet));
            short openStatus = (short)caldelixAgenda.Open();
            if (openStatus != BtrieveConstants.STATUS_CODE_NO_ERROR)
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)openStatus, "Erreur removeRdv: Open file " + string.Format(CaldelixNetDALManager.FILE_AGENDA_DAT, item.NumeroCabinet));
            ushort dateCourteV = item.DateRdv.GetDateCourteV3();
            caldelixErrorEnum = caldelixAgenda.Index(CaldelixOperationEnum.CaldelixOpGetFirstEqual, 0, ref dataGet, dateCourteV);
            if (caldelixErrorEnum == CaldelixErrorEnum.KeyNotFound)
            {
                _logger?.Error("Erreur removeRdv: la journée du rdv à supprimer n'existe pas.");
                caldelixAgenda.Close();
                return true;
            }
            if (caldelixErrorEnum != CaldelixErrorEnum.Success)
            {
                caldelixAgenda.Index(CaldelixOperationEnum.CaldelixOpReleaseRecord, 0, ref dataGet, dateCourteV);
                caldelixAgenda.Close();
                _logger?.Error("Erreur removeRdv: get day failed. " + caldelixErrorEnum.ToString());
                throw CaldelixNetDALManager.GetCaldelixNetException(caldelixErrorEnum, "Erreur removeRdv: get day failed. " + caldelixErrorEnum.ToString());
            }
            AgendaDayV3 newDay = getAgendaDayFromCaldelix(dataGet);
            List<Rdv> list = getRdv(item.NumeroCabinet, dataGet);
            // Duration is not part of the match here, so the first appointment in the same chair
            // at the same instant is removed.
            Rdv rdv = list.Find((Rdv x) => x.DateRdv == item.DateRdv && x.NumeroFauteuil == item.NumeroFauteuil);
            if (list.Count == 0 || rdv == null)
            {
                _logger?.Error("Erreur removeRdv: le rdv à supprimer n'existe pas dans la journée.");
                caldelixAgenda.Close();
                return true;
            }
            list.Remove(rdv);
            newDay.NombreRdv--;
            // Slots are rebuilt only from the remaining appointments, in their current order, and
            // the count is lowered by one.
            newDay.Rdvs = list.Select((Rdv x) => x.RdvV3).ToList();
            // A day left with no appointments is deleted instead of being written back with a
            // count of zero.
            if (newDay.NombreRdv <= 0)
            {
                caldelixErrorEnum = caldelixAgenda.Index(CaldelixOperationEnum.CaldelixOpDelete, 0, ref dataGet, dataGet.Jour);
                if (caldelixErrorEnum != CaldelixErrorEnum.Success)
                {
                    _logger?.Error("Erreur removeRdv: delete day failed. " + caldelixErrorEnum.ToString());
                    caldelixAgenda.Index(CaldelixOperationEnum.CaldelixOpReleaseRecord, 0, ref dataGet, dataGet.Jour);
                    caldelixAgenda.Close();
                    throw CaldelixNetDALManager.GetCaldelixNetException(caldelixErrorEnum, "Erreur removeRdv: delete day failed. " + caldelixErrorEnum.ToString());
                }
            }
            else
            {
                dataGet = newDay.ConversionNetToCaldelix<AgendaDayV3, caldelixAgendaDay>();
                // Same length formula as addRdv, using the reduced count.
                int dataLenght = Marshal.SizeOf(typeof(caldelixAgendaFixe)) + Marshal.SizeOf(typeof(caldelixAgendaRV)) * newDay.NombreRdv + 2;
                caldelixErrorEnum = caldelixAgenda.Index(CaldelixOperationEnum.CaldelixOpUpdate, 0, dataLenght, ref dataGet, dataGet.Jour);
                if (caldelixErrorEnum != CaldelixErrorEnum.Success)
                {
                    _logger?.Error("Erreur removeRdv: delete rdv failed. " + caldelixErrorEnum.ToString());
                    caldelixAgenda.Index(CaldelixOperationEnum.CaldelixOpReleaseRecord, 0, ref dataGet, dataGet.Jour);
                    caldelixAgenda.Close();
                    throw CaldelixNetDALManager.GetCaldelixNetException(caldelixErrorEnum, "Erreur removeRdv: delete rdv failed. " + caldelixErrorEnum.ToString());
                }
            }
            caldelixAgenda.Close();
            // The observation is removed only after the day has been written. An observation
            // that cannot be found is skipped, since the appointment is already gone from the
            // agenda.
            if (getObservation(item.NumeroRemarque) != null && !removeObservation(item.NumeroRemarque))
            {
                _logger?.Error("Erreur removeObservation: remove observation du rdv failed. " + caldelixErrorEnum.ToString());
                throw CaldelixNetDALManager.GetCaldelixNetException(caldelixErrorEnum, "Erreur removeObservation: remove observation du rdv failed. " + caldelixErrorEnum.ToString());
            }
            return true;
        }

        /// <summary>
        /// Finds the stored appointment whose DateRdv, duration and chair all equal the item's, so
        /// those three fields identify it and are not changed by the update. A missing day throws,
        /// while a missing appointment is logged and returns true. Otherwise it updates the
        /// observation, checks overlaps, copies the other fields and writes the day back.
        /// </summary>
        private bool updateRdv(Rdv item)
        {
            if (item == null || item.DateRdv.Date == DateTime.MinValue)
            {
                return false;
            }
            CaldelixErrorEnum caldelixErrorEnum = CaldelixErrorEnum.Success;
            caldelixAgendaDay dataGet = default(caldelixAgendaDay);
            CaldelixFileBase<caldelixAgendaDay> caldelixAgenda = new CaldelixFileBase<caldelixAgendaDay>(string.Format(CaldelixNetDALManager.FILE_AGENDA_DAT, item.NumeroCabinet), _logger);
            short openStatus = (short)caldelixAgenda.Open();
            if (openStatus != BtrieveConstants.STATUS_CODE_NO_ERROR)
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)openStatus, "Erreur removeRdv: Open file " + string.Format(CaldelixNetDALManager.FILE_AGENDA_DAT, item.NumeroCabinet));
            ushort dateCourteV = item.DateRdv.GetDateCourteV3();
            caldelixErrorEnum = caldelixAgenda.Index(CaldelixOperationEnum.CaldelixOpGetFirstEqual, 0, ref dataGet, dateCourteV);
            // Unlike removeRdv, a missing day is an error here.
            if (caldelixErrorEnum == CaldelixErrorEnum.KeyNotFound)
            {
                caldelixAgenda.Close();
                _logger?.Error("Erreur updateRdv: la journée du rdv n'existe pas.");
                throw CaldelixNetDALManager.GetCaldelixNetException(caldelixErrorEnum, "Erreur updateRdv: la journée du rdv n'existe pas. " + caldelixErrorEnum.ToString());
            }
            if (caldelixErrorEnum != CaldelixErrorEnum.Success)
            {
                caldelixAgenda.Index(CaldelixOperationEnum.CaldelixOpReleaseRecord, 0, ref dataGet, dateCourteV);
                caldelixAgenda.Close();
                _logger?.Error("Erreur updateRdv: get day failed. " + caldelixErrorEnum.ToString());
                throw CaldelixNetDALManager.GetCaldelixNetException(caldelixErrorEnum, "Erreur updateRdv: get day failed. " + caldelixErrorEnum.ToString());
            }
            AgendaDayV3 newDay = getAgendaDayFromCaldelix(dataGet);
            List<Rdv> agenda = getRdv(item.NumeroCabinet, dataGet);
            Rdv oldRdv = agenda.Find((Rdv x) => x.DateRdv == item.DateRdv && x.Duree == item.Duree && x.NumeroFauteuil == item.NumeroFauteuil);
            if (agenda.Count == 0 || oldRdv == null)
            {
                _logger?.Error("Erreur updateRdv: le rdv à modifier n'existe pas dans la journée.");
                caldelixAgenda.Index(CaldelixOperationEnum.CaldelixOpReleaseRecord, 0, ref dataGet, dataGet.Jour);
                caldelixAgenda.Close();
                return true;
            }

            // Returns 0 when the existing observation was edited in place, and a new number when
            // NumeroRemarque was not found and a fresh observation was created.
            uint newObs = updateObservation(item.NumeroRemarque, item.Observation);
            if (newObs < 0)
            {
                _logger?.Error("Erreur updateRdv: update observation du rdv failed. " + caldelixErrorEnum.ToString());
                caldelixAgenda.Index(CaldelixOperationEnum.CaldelixOpReleaseRecord, 0, ref dataGet, dataGet.Jour);
                caldelixAgenda.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(caldelixErrorEnum, "Erreur updateRdv: update observation du rdv failed. " + caldelixErrorEnum.ToString());
            }
            // Only a newly created observation changes the item's NumeroRemarque.
            if (newObs > 0)
            {
                item.NumeroRemarque = newObs;
            }

            // Appointments that start at exactly the same instant are left out of both tests,
            // which excludes the one being updated. The overlap test applies in the same chair
            // only. The zero-duration test checks every chair and catches only starts in the same
            // minute at a different second.
            agenda.ForEach(delegate (Rdv x)
            {
                if (item.Duree != 0 && x.NumeroFauteuil == item.NumeroFauteuil && (item.DateRdv.Ticks != x.DateRdv.Ticks && (item.DateRdv.Ticks >= x.DateRdv.Ticks && item.DateRdv.Ticks < x.DateRdv.AddMinutes(x.Duree).Ticks || (item.DateRdv.Ticks <= x.DateRdv.Ticks && item.DateRdv.AddMinutes(item.Duree).Ticks > x.DateRdv.Ticks))))
                {
                    caldelixAgenda.Index(CaldelixOperationEnum.CaldelixOpReleaseRecord, 0, ref dataGet, dataGet.Jour);
                    caldelixAgenda.Close();
                    throw new Exception("Erreur updateRdv: Chevauchement avec le rdv de " + x.DateRdv.ToShortDateString() + " à " + x.DateRdv.ToShortTimeString());
                }

                if (item.Duree == 0 && item.DateRdv.Ticks != x.DateRdv.Ticks && ((item.DateRdv.Date == x.DateRdv.Date && item.DateRdv.Hour == x.DateRdv.Hour && item.DateRdv.Minute == x.DateRdv.Minute) || item.DateRdv == x.DateRdv))
                {
                    caldelixAgenda.Index(CaldelixOperationEnum.CaldelixOpReleaseRecord, 0, ref dataGet, dataGet.Jour);
                    caldelixAgenda.Close();
                    throw new Exception("Erreur updateRdv: Il existe déja une urgence à cette heure " + x.DateRdv.ToShortDateString() + " à " + x.DateRdv.ToShortTimeString());
                }
            });

            // Changes are copied onto the matched object from the list. That list is the source
            // the slots are rebuilt from below, so the edits reach the written record.
            oldRdv.Duree = item.Duree;
            oldRdv.NumeroFauteuil = item.NumeroFauteuil;
            oldRdv.NumeroCabinet = item.NumeroCabinet;
            oldRdv.NumeroClient = item.NumeroClient;
            oldRdv.NomClient = item.NomClient;
            oldRdv.PrenomClient = item.PrenomClient;
            oldRdv.RdvV3.DataRemarqueRdv = new List<byte>();
            oldRdv.RdvV3.DataRemarqueRdv.AddRange(item.RdvV3.DataRemarqueRdv);
            oldRdv.RdvV3.FlagsRdv = item.RdvV3.FlagsRdv;
            oldRdv.RdvV3.Colors = item.RdvV3.Colors;

            // Slots are written back in their stored order with no re-sort, and NombreRdv is
            // unchanged because the number of appointments is the same.
            newDay.Rdvs = agenda.Select((Rdv x) => x.RdvV3).ToList();
            dataGet = newDay.ConversionNetToCaldelix<AgendaDayV3, caldelixAgendaDay>();
            // Same length formula as the other day writes.
            int posGlobalItem = Marshal.SizeOf(typeof(caldelixAgendaFixe)) + Marshal.SizeOf(typeof(caldelixAgendaRV)) * newDay.NombreRdv + 2;

            caldelixErrorEnum = caldelixAgenda.Index(CaldelixOperationEnum.CaldelixOpUpdate, 0, posGlobalItem, ref dataGet, dataGet.Jour);
            if (caldelixErrorEnum != CaldelixErrorEnum.Success)
            {
                caldelixAgenda.Index(CaldelixOperationEnum.CaldelixOpReleaseRecord, 0, ref dataGet, dataGet.Jour);
                _logger?.Error("Erreur updateRdv: update rdv failed. " + caldelixErrorEnum.ToString());
                caldelixAgenda.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(caldelixErrorEnum, "Erreur updateRdv: update rdv failed. " + caldelixErrorEnum.ToString());
            }
            caldelixAgenda.Close();
            return true;
        }
        #endregion

        #region Observation
        /// <summary>
        /// The helper reports its status through an out parameter. Null is passed back to the
        /// caller, and the status is logged only in that case.
        /// </summary>
        private AgendaObs getObservation(uint numObs)
        {
            AgendaObs result = RdvObservationHelpers.GetObservation(numObs, out CaldelixErrorEnum caldelixErrorEnum);
            if (result == null)
            {
                _logger?.Error("Erreur getObservation: get failed. " + caldelixErrorEnum.ToString());
            }
            return result;
        }

        /// <summary>
        /// Reads the last record by key 0 to find the highest number, and inserts the new
        /// observation as that number plus one. On an empty file EndOfFile leaves dataGet at its
        /// default, so numero 0 gives 1 for the first observation.
        /// </summary>
        private uint addObservation(string obs)
        {
            CaldelixErrorEnum caldelixErrorEnum = CaldelixErrorEnum.Success;
            caldelixAgendaObs dataGet = default(caldelixAgendaObs);
            CaldelixFileBase<caldelixAgendaObs> caldelixObs = new CaldelixFileBase<caldelixAgendaObs>(CaldelixNetDALManager.FILE_AGENDAOBS_DAT, _logger);
            short openStatus = (short)caldelixObs.Open();
            if (openStatus != BtrieveConstants.STATUS_CODE_NO_ERROR)
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)openStatus, "Erreur addObservation: Open file " + CaldelixNetDALManager.FILE_AGENDAOBS_DAT);
            caldelixErrorEnum = caldelixObs.Index(CaldelixOperationEnum.CaldelixOpGetLast, 0, 32768, ref dataGet, 0);
            switch (caldelixErrorEnum)
            {
                case CaldelixErrorEnum.Success:
                case CaldelixErrorEnum.EndOfFile:
                    {
                        AgendaObs agendaObs = new AgendaObs();
                        // The number is worked out from the record read just before the insert,
                        // with nothing in between.
                        agendaObs.Numero = dataGet.numero + 1;
                        agendaObs.Observation = obs;
                        dataGet = agendaObs.ConversionNetToCaldelix<AgendaObs, caldelixAgendaObs>();
                        caldelixErrorEnum = caldelixObs.Index(CaldelixOperationEnum.CaldelixOpInsert, 0, agendaObs.Longueur + SIZE_FIXE, ref dataGet);
                        // Closed before the status is checked, so the handle is released on both
                        // the success and the failure path.
                        caldelixObs.Close();
                        if (caldelixErrorEnum != CaldelixErrorEnum.Success)
                        {
                            _logger?.Error("Erreur addObservation: insert failed. " + caldelixErrorEnum.ToString());
                            throw CaldelixNetDALManager.GetCaldelixNetException(caldelixErrorEnum, "Erreur addObservation: insert failed. " + caldelixErrorEnum.ToString());
                        }
                        // Returns numero from the struct that was just inserted.
                        return dataGet.numero;
                    }
                default:
                    caldelixObs.Close();
                    _logger?.Error("Erreur addObservation: get failed. " + caldelixErrorEnum.ToString());
                    throw CaldelixNetDALManager.GetCaldelixNetException(caldelixErrorEnum, "Erreur addObservation: get failed. " + caldelixErrorEnum.ToString());
            }
        }

        /// <summary>
        /// Returns true or throws. A number that is not found throws instead of returning false,
        /// which is why removeRdv checks with getObservation first.
        /// </summary>
        private bool removeObservation(uint numObs)
        {
            CaldelixErrorEnum caldelixErrorEnum = CaldelixErrorEnum.Success;
            caldelixAgendaObs dataGet = default(caldelixAgendaObs);
            CaldelixFileBase<caldelixAgendaObs> caldelixObs = new CaldelixFileBase<caldelixAgendaObs>(CaldelixNetDALManager.FILE_AGENDAOBS_DAT, _logger);
            short openStatus = (short)caldelixObs.Open();
            if (openStatus != BtrieveConstants.STATUS_CODE_NO_ERROR)
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)openStatus, "Erreur removeObservation: Open file " + CaldelixNetDALManager.FILE_AGENDAOBS_DAT);
            // The record must be read with an exact match before the delete operation.
            caldelixErrorEnum = caldelixObs.Index(CaldelixOperationEnum.CaldelixOpGetEqual, 0, ref dataGet, numObs);
            if (caldelixErrorEnum != CaldelixErrorEnum.Success)
            {
                _logger?.Error("Erreur removeObservation: observation à supprimer non trouvé. " + caldelixErrorEnum.ToString());
                caldelixObs.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(caldelixErrorEnum, "Erreur removeObservation: observation à supprimer non trouvé. " + caldelixErrorEnum.ToString());
            }
            caldelixErrorEnum = caldelixObs.Index(CaldelixOperationEnum.CaldelixOpDelete, 0, ref dataGet, numObs);
            if (caldelixErrorEnum != CaldelixErrorEnum.Success)
            {
                _logger?.Error("Erreur removeObservation: suppression failed. " + caldelixErrorEnum.ToString());
                caldelixObs.Close();
                throw CaldelixNetDALManager.GetCaldelixNetException(caldelixErrorEnum, "Erreur removeObservation: observation à supprimer failed. " + caldelixErrorEnum.ToString());
            }
            caldelixObs.Close();
            return true;
        }

        /// <summary>
        /// Modifie une observation
        /// 0 : Observation existante modifiée
        /// > 0 : Numéro de la nouvelle observation créée
        /// </summary>
        /// <param name="numObs"> numéro de l'observation</param>
        /// <param name="newObs"> nouvel observation</param>
        private uint updateObservation(uint numObs, string newObs)
        {
            CaldelixErrorEnum caldelixErrorEnum = CaldelixErrorEnum.Success;
            caldelixAgendaObs dataGet = default(caldelixAgendaObs);
            CaldelixFileBase<caldelixAgendaObs> caldelixObs = new CaldelixFileBase<caldelixAgendaObs>(CaldelixNetDALManager.FILE_AGENDAOBS_DAT, _logger);
            short openStatus = (short)caldelixObs.Open();
            if (openStatus != BtrieveConstants.STATUS_CODE_NO_ERROR)
                throw CaldelixNetDALManager.GetCaldelixNetException((CaldelixErrorEnum)openStatus, "Erreur updateObservation: Open file " + CaldelixNetDALManager.FILE_AGENDAOBS_DAT);
            // Looks up numObs with an exact match. Only Success and KeyNotFound continue; every
            // other status throws.
            caldelixErrorEnum = caldelixObs.Index(CaldelixOperationEnum.CaldelixOpGetEqual, 0, ref dataGet, numObs);

            switch (caldelixErrorEnum)
            {
                case CaldelixErrorEnum.Success:
                case CaldelixErrorEnum.KeyNotFound:
                    // The handle is closed before delegating, because addObservation opens its own
                    // handle on the same file.
                    if (caldelixErrorEnum == CaldelixErrorEnum.KeyNotFound)
                    {
                        caldelixObs.Close();
                        return addObservation(newObs);
                    }

                    // The stored record is converted, given the new text and converted back. The
                    // update length is its Longueur plus SIZE_FIXE, as for an insert.
                    AgendaObs agendaObs = dataGet.ConversionCaldelixToNet<caldelixAgendaObs, AgendaObs>();
                    agendaObs.Observation = newObs;
                    dataGet = agendaObs.ConversionNetToCaldelix<AgendaObs, caldelixAgendaObs>();
                    caldelixErrorEnum = caldelixObs.Index(CaldelixOperationEnum.CaldelixOpUpdate, 0, agendaObs.Longueur + SIZE_FIXE, ref dataGet, numObs);

                    if (caldelixErrorEnum != CaldelixErrorEnum.Success)
                    {
                        _logger?.Error("Erreur removeObservation: modification failed. " + caldelixErrorEnum.ToString());
                        caldelixObs.Close();
                        throw CaldelixNetDALManager.GetCaldelixNetException(caldelixErrorEnum, "Erreur updateObservation: observation à modifiée failed. " + caldelixErrorEnum.ToString());
                    }
                    caldelixObs.Close();
                    return 0;

                default:
                    _logger?.Error("Erreur updateObservation: observation à modifiée non trouvé. " + caldelixErrorEnum.ToString());
                    caldelixObs.Close();
                    throw CaldelixNetDALManager.GetCaldelixNetException(caldelixErrorEnum, "Erreur updateObservation: observation à modifiée non trouvé. " + caldelixErrorEnum.ToString());
            }
        }
        #endregion

        #endregion
    }
}
