// Stand-in for the SMS server: messages, appointment reminders, their statuses and history.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using PeltaTro.Sms;

namespace SmsServer
{
    public partial class SmsServer
    {
        private Sms NewSms(long idCyvelixSender, Patient c, ESmsType type, string text, DateTime plannedAt, DateTime? meeting, int? fauteuil, int? duration)
        {
            var s = new Sms
            {
                Id = _sms.Count + 1, IdCyvelixSender = idCyvelixSender, IdClient = c?.Id ?? 0, Phone = c?.Phone, Type = type, Text = text,
                CreatedAt = DateTime.Now, PlannedAt = plannedAt, MeetingDate = meeting, FauteuilIndex = fauteuil, Duration = duration
            };
            _sms.Add(s);
            return s;
        }

        /// <summary>
        /// The messages whose send time has passed leave WAITING, in the order of that time: sent
        /// (FINISHED) while their sender's account has credit left, else INSUFFICIENT_FUNDS.
        /// </summary>
        private void SendDue()
        {
            foreach (var s in _sms.Where(x => !x.Deleted && x.Status == EMessageStatus.WAITING && x.PlannedAt <= DateTime.Now)
                .OrderBy(x => x.PlannedAt).ThenBy(x => x.Id).ToList())
            {
                var login = AccountLogin(s.IdCyvelixSender);
                s.Status = login != null && CreditLeft(login) > 0 ? EMessageStatus.FINISHED : EMessageStatus.INSUFFICIENT_FUNDS;
            }
        }

        private SmsOrigin ToOrigin(Sms s)
        {
            var c = _patients.FirstOrDefault(x => x.Id == s.IdClient);
            return new SmsOrigin
            {
                IdSms = s.Id, IdPraticien = s.IdCyvelixSender, IdClient = c?.IdCyvelix ?? 0, Content = s.Text, CreatedAt = s.CreatedAt, SentAt = s.PlannedAt,
                MeetingDate = s.MeetingDate, FauteuilIndex = s.FauteuilIndex, Duration_min = s.Duration ?? 0, Name = c?.Name, FirstName = c?.FirstName,
                DisplayName = ((c?.Name ?? "") + " " + (c?.FirstName ?? "")).Trim(), TargetPhoneNumber = s.Phone, Status = s.Status,
                StrStatus = s.Status.ToString(), Type = s.Type, IsDeleted = s.Deleted
            };
        }

        private SmsBody ToBody(Sms s)
        {
            var c = _patients.FirstOrDefault(x => x.Id == s.IdClient);
            return new SmsBody(
                new Transmitter { IdCyvelix = (uint)s.IdCyvelixSender },
                new Recipient { IdClient = c?.Id ?? 0, idClientCyvelix = (uint)Math.Max(c?.IdCyvelix ?? 0, 0), Nom = c?.Name ?? "", Prénom = c?.FirstName ?? "", Téléphone = c?.Phone ?? "" },
                new Message
                {
                    IdSMS = s.Id, Texte = s.Text, Type = s.Type, DateEnvoiProgrammé = s.PlannedAt, MessageDifféré = s.MeetingDate.HasValue,
                    DateRendezVous = s.MeetingDate ?? default(DateTime), FauteuilIndex = s.FauteuilIndex, Duration_minutes = s.Duration, Statut = s.Status.ToString()
                });
        }

        private IEnumerable<Sms> AppointmentSms(DateTime meeting, int position, int fauteuilIndex, int recipientId, string name, string firstName, string phone)
        {
            var c = FindPatient(recipientId, name, firstName, phone);
            return c == null ? Enumerable.Empty<Sms>() : _sms.Where(s => !s.Deleted && s.IdCyvelixSender == position && s.IdClient == c.Id
                && s.MeetingDate == meeting && (s.FauteuilIndex ?? 0) == fauteuilIndex);
        }

        // ---------------------------------------------------------------- reminders
        /// <summary>
        /// Plans the reminders of an appointment as the practitioner's settings say (first and
        /// second reminder so many hours before, a confirmation so many minutes after now), only
        /// those still to come, once per appointment. Returns how many the appointment has.
        /// </summary>
        public int AddReminders(DateTime appointmentDate_locale, int duration_minutes, int practitionerPosition, int fauteuilIndex, int recipientId, string recipientCiv, string recipientName, string recipientFirstName, string recipientPhoneNumber, Author author)
        {
            lock (_lock)
            {
                if (_practitioners.All(p => p.IdCyvelix != practitionerPosition || p.Deleted)) return -1;
                var c = FindPatient(recipientId, recipientName, recipientFirstName, recipientPhoneNumber);
                if (c == null)
                {
                    c = new Patient { Id = _patients.Count + 1, IdCyvelix = recipientId, Civility = recipientCiv, Name = recipientName, FirstName = recipientFirstName, Phone = recipientPhoneNumber, Delay_hour = 24 };
                    _patients.Add(c);
                }
                var existing = AppointmentSms(appointmentDate_locale, practitionerPosition, fauteuilIndex, recipientId, recipientName, recipientFirstName, recipientPhoneNumber).ToList();
                if (existing.Count > 0) return existing.Count;

                var set = _settings.TryGetValue(practitionerPosition, out var st) ? st : new PractitionerSettings();
                string text = $"Rappel : vous avez rendez-vous le {appointmentDate_locale:dd/MM/yyyy} à {appointmentDate_locale:HH:mm}.";
                var planned = new List<Tuple<ESmsType, DateTime>>();
                if (set.ActivFirstReminder) planned.Add(Tuple.Create(ESmsType.REMINDER, appointmentDate_locale.AddHours(-set.FirstReminderDelay_hour)));
                if (set.ActivSecondReminder) planned.Add(Tuple.Create(ESmsType.REMINDER, appointmentDate_locale.AddHours(-set.SecondReminderDelay_hour)));
                if (set.ActivConfirmation) planned.Add(Tuple.Create(ESmsType.CONFIRMATION, DateTime.Now.AddMinutes(set.ConfirmationDelay_minute)));
                int n = 0;
                foreach (var p in planned.Where(x => x.Item2 > DateTime.Now && x.Item2 < appointmentDate_locale))
                {
                    NewSms(practitionerPosition, c, p.Item1, text, p.Item2, appointmentDate_locale, fauteuilIndex, duration_minutes);
                    n++;
                }
                return n;
            }
        }

        public List<SmsOrigin> getReminders(DateTime appointmentDate_locale, int practitionerPosition, int fauteuilIndex, int recipientId, string recipientName, string recipientFirstName, string recipientPhoneNumber)
        {
            lock (_lock)
                return AppointmentSms(appointmentDate_locale, practitionerPosition, fauteuilIndex, recipientId, recipientName, recipientFirstName, recipientPhoneNumber).Select(ToOrigin).ToList();
        }

        /// <summary>
        /// Deletes the reminders of an appointment not sent yet; returns those left.
        /// </summary>
        public List<SmsOrigin> DropReminders(DateTime appointmentDate_locale, int practitionerPosition, int fauteuilIndex, int recipientId, string recipientName, string recipientFirstName, string recipientPhoneNumber)
        {
            lock (_lock)
            {
                var all = AppointmentSms(appointmentDate_locale, practitionerPosition, fauteuilIndex, recipientId, recipientName, recipientFirstName, recipientPhoneNumber).ToList();
                foreach (var s in all.Where(s => s.Status == EMessageStatus.WAITING))
                    s.Deleted = true;
                return all.Where(s => !s.Deleted).Select(ToOrigin).ToList();
            }
        }

        public Task<Tuple<long, long>> countRemindersWithDurationAsync(int? practitionerPosition, DateTime? from, DateTime? to)
        {
            lock (_lock)
            {
                var l = _sms.Where(s => !s.Deleted && s.MeetingDate.HasValue && (practitionerPosition == null || s.IdCyvelixSender == practitionerPosition)
                    && (from == null || s.MeetingDate >= from) && (to == null || s.MeetingDate <= to)).ToList();
                return Task.FromResult(Tuple.Create((long)l.Count, (long)l.Count(s => s.Duration.HasValue)));
            }
        }

        public Task<long> countRemindersAsync(int? practitionerPosition, DateTime? from, DateTime? to)
        {
            return countRemindersWithDurationAsync(practitionerPosition, from, to).ContinueWith(t => t.Result.Item1);
        }

        // ---------------------------------------------------------------- messages
        /// <summary>
        /// Adds (ADD) or deletes (DELETE, by id or else by appointment) each message.
        /// </summary>
        public Dictionary<SmsBody, bool> ProcessMessages(SmsBody[] sms)
        {
            lock (_lock)
            {
                var res = new Dictionary<SmsBody, bool>();
                foreach (var b in sms)
                {
                    var m = b.Sms;
                    var r = b.Destinataire;
                    if (m.Action == Transmitter.enumAction.DELETE || m.Action == Transmitter.enumAction.DELETE_REMINDER)
                    {
                        var l = m.IdSMS > 0 ? _sms.Where(s => s.Id == m.IdSMS).ToList()
                            : AppointmentSms(m.DateRendezVous, (int)b.Emetteur.IdCyvelix, m.FauteuilIndex ?? 0, (int)r.idClientCyvelix, r.Nom, r.Prénom, r.Téléphone).ToList();
                        l.ForEach(s => s.Deleted = true);
                        res[b] = l.Count > 0;
                    }
                    else if (_practitioners.Any(p => p.IdCyvelix == b.Emetteur.IdCyvelix && !p.Deleted))
                    {
                        var c = FindPatient((int)r.idClientCyvelix, r.Nom, r.Prénom, r.Téléphone);
                        NewSms(b.Emetteur.IdCyvelix, c, m.Type, m.Texte, m.DateEnvoiProgrammé, m.MessageDifféré ? m.DateRendezVous : (DateTime?)null, m.FauteuilIndex, m.Duration_minutes);
                        res[b] = true;
                    }
                    else
                        res[b] = false;
                }
                return res;
            }
        }

        public string EnvoiSMSTphFromCyvelix(int IDPraticienCyvelix, string userName, string sTél, string sSMS, DateTime dtPrévue, bool bFlash, int nIdDest)
        {
            lock (_lock)
            {
                if (_practitioners.All(p => p.IdCyvelix != IDPraticienCyvelix || p.Deleted))
                    return "Praticien inconnu";
                var c = nIdDest > 0 ? _patients.FirstOrDefault(x => x.IdCyvelix == nIdDest) : _patients.FirstOrDefault(x => x.Phone == sTél);
                var s = NewSms(IDPraticienCyvelix, c, ESmsType.NONE, sSMS, dtPrévue == DateTime.MinValue ? DateTime.Now : dtPrévue, null, null, null);
                s.Phone = sTél;
                return "";
            }
        }

        public int RemoveAllMessagesForPraticienIdCyvelix(int idCyvelix, out string errorMessage)
        {
            errorMessage = null;
            lock (_lock)
            {
                var l = _sms.Where(s => s.IdCyvelixSender == idCyvelix && !s.Deleted).ToList();
                l.ForEach(s => s.Deleted = true);
                return l.Count;
            }
        }

        public bool ArchiveSMS(string idSMSList)
        {
            lock (_lock)
            {
                var ids = idSMSList.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(x => long.Parse(x.Trim())).ToList();
                _sms.Where(s => ids.Contains(s.Id)).ToList().ForEach(s => s.Archived = true);
                return true;
            }
        }

        /// <summary>
        /// Messages of a sender whose appointment (or, if not dateFiltersOnEvents, planned sending)
        /// falls in [from, to), a page of pageSize from pageIndex.
        /// </summary>
        public SmsBody[] GetSmsBySenderInPeriod(int idCyvelix, DateTime from, DateTime to, bool dateFiltersOnEvents, int pageIndex, int pageSize, out string errorMessage)
        {
            errorMessage = null;
            lock (_lock)
                return _sms.Where(s => !s.Deleted && s.IdCyvelixSender == idCyvelix)
                    .Where(s => { var d = dateFiltersOnEvents ? s.MeetingDate : s.PlannedAt; return d >= from && d < to; })
                    .OrderBy(s => s.Id).Skip(pageIndex * pageSize).Take(pageSize).Select(ToBody).ToArray();
        }

        public SmsBody GetSmsById(long smsId, out string errorMessage)
        {
            lock (_lock)
            {
                var s = _sms.FirstOrDefault(x => x.Id == smsId);
                errorMessage = s == null ? "Le sms " + smsId + " n'existe pas" : null;
                return s == null ? null : ToBody(s);
            }
        }

        public Task<List<SmsBody>> GetSmsByIdsAsync(long[] smsIds)
        {
            lock (_lock)
                return Task.FromResult(_sms.Where(s => smsIds.Contains(s.Id)).Select(ToBody).ToList());
        }

        // ---------------------------------------------------------------- statuses and history
        public List<SmsOrigin> getStatutFrmByIDPIDCDate(int numPraticienCyvelix, int numClientCyvelix, DateTime dateRDV, ref string erreurMsg)
        {
            lock (_lock)
                return _sms.Where(s => !s.Deleted && s.IdCyvelixSender == numPraticienCyvelix && s.MeetingDate == dateRDV
                    && _patients.Any(c => c.Id == s.IdClient && c.IdCyvelix == numClientCyvelix)).Select(ToOrigin).ToList();
        }

        public List<SmsOrigin> getStatutFrmByPatientInfoAndDate(int numPraticienCyvelix, string clientName, string clientFirstname, string clientPhonenumber, DateTime dateRDV, ref string erreurMsg)
        {
            lock (_lock)
            {
                var c = FindPatient(0, clientName, clientFirstname, clientPhonenumber);
                return _sms.Where(s => c != null && !s.Deleted && s.IdCyvelixSender == numPraticienCyvelix && s.MeetingDate == dateRDV && s.IdClient == c.Id).Select(ToOrigin).ToList();
            }
        }

        public List<SmsOrigin> getStatutFrmByIdSMS(int idSMS, ref string erreurMsg)
        {
            lock (_lock)
                return _sms.Where(s => s.Id == idSMS).Select(ToOrigin).ToList();
        }

        public List<SmsOrigin> getSMSStatutByIDPraticien(int IDP, ref string erreurMsg)
        {
            lock (_lock)
                return _sms.Where(s => !s.Deleted && s.IdCyvelixSender == IDP).Select(ToOrigin).ToList();
        }

        public List<SmsOrigin> getRecentActivityByIDSender(int idSender, out string errorMessage)
        {
            errorMessage = null;
            lock (_lock)
                return _sms.Where(s => !s.Deleted && s.IdCyvelixSender == idSender).OrderByDescending(s => s.CreatedAt).ThenByDescending(s => s.Id).Take(50).Select(ToOrigin).ToList();
        }

        /// <summary>
        /// History of a sender: the where and order by clauses the client builds are applied to a
        /// view of the messages (idSMS, msgType, dtRendezVous, Nom, Prénom, Téléphone, Supprimé,
        /// Archivé, idreply...), then a page of pageSize is cut from pageOffset when usePages.
        /// </summary>
        public List<SmsOrigin> getHistoryByIDSender(int idSender, string where, string orderby, out string errorMsg, int pageSize, bool usePages, ref int pageOffset, out int nbPages)
        {
            errorMsg = null;
            nbPages = 0;
            lock (_lock)
            {
                var view = new DataTable("tbSMSStatutView");
                view.Columns.Add("idSMS", typeof(long)); view.Columns.Add("IdClient", typeof(long)); view.Columns.Add("msgType", typeof(int));
                view.Columns.Add("CodeStatut", typeof(int)); view.Columns.Add("dtSoumission", typeof(DateTime)); view.Columns.Add("dtPrévisionEnvoi", typeof(DateTime));
                view.Columns.Add("dtRendezVous", typeof(DateTime)); view.Columns.Add("Nom", typeof(string)); view.Columns.Add("Prénom", typeof(string));
                view.Columns.Add("Téléphone", typeof(string)); view.Columns.Add("Supprimé", typeof(bool)); view.Columns.Add("Archivé", typeof(bool));
                view.Columns.Add("idreply", typeof(long));
                foreach (var s in _sms.Where(x => x.IdCyvelixSender == idSender))
                {
                    var c = _patients.FirstOrDefault(x => x.Id == s.IdClient);
                    view.Rows.Add(s.Id, c?.IdCyvelix ?? 0, (int)s.Type, (int)s.Status, s.CreatedAt, s.PlannedAt, (object)s.MeetingDate ?? DBNull.Value,
                        c?.Name, c?.FirstName, s.Phone, s.Deleted, s.Archived, DBNull.Value);
                }
                DataRow[] rows;
                try { rows = view.Select(where, orderby); }
                catch (Exception e) { errorMsg = e.Message; return null; }
                var ids = rows.Select(r => (long)r["idSMS"]).ToList();
                if (usePages)
                {
                    nbPages = (ids.Count + pageSize - 1) / pageSize;
                    ids = ids.Skip(pageOffset * pageSize).Take(pageSize).ToList();
                }
                return ids.Select(id => ToOrigin(_sms.First(s => s.Id == id))).ToList();
            }
        }

        // ---------------------------------------------------------------- models (templates)
        public dsSMS ChargeModèlesPourId(int nId, ref bool bRésultat)
        {
            bRésultat = true;
            var ds = new dsSMS();
            lock (_lock)
                foreach (var p in _practitioners.Where(x => x.IdCyvelix == nId))
                    ds.tbPraticiens.Rows.Add(p.Id, p.IdCyvelix, (object)p.IdCompte ?? DBNull.Value, p.Civility, p.Name, p.FirstName, p.Phone, p.Email, p.Email, p.Deleted);
            ds.tbTypeModèles.Rows.Add(1L, "RAP", "Rappel de rendez-vous", "Rappel : rendez-vous le |*DATE|", true, false);
            ds.tbTypeModèles.Rows.Add(2L, "RMC", "Message multicritère", "", false, true);
            return ds;
        }

        public bool MiseAJourModèles(dsSMS dsModifs) => true;

        public dsSMS.tbChampFusionDataTable ObtientChampFusionList(string txtTypeModele)
        {
            var t = new dsSMS.tbChampFusionDataTable();
            t.Rows.Add(txtTypeModele, "|*DATE|", "Date du rendez-vous", DateTime.Today.ToString("dd/MM/yyyy"));
            return t;
        }

        public dsSMS.tbTypeModèlesDataTable ObtientTypeModelList()
        {
            bool ok = true;
            return ChargeModèlesPourId(0, ref ok).tbTypeModèles;
        }
    }
}
