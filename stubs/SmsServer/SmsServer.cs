// Stand-in for the SMS server (the online service the SMS client talks to). It keeps accounts,
// practitioners (senders), patients (receivers), messages with their statuses and the reminder
// settings in memory and answers the client's calls from them. The SMS web site's accounts (login,
// password, credit bought) come from a file given at start, one "login;password;credit" a line.
// No SMS is handed to a provider: a message is sent once its send time has passed, while the
// account of its sender has credit left (else it stays unpaid), and there are no ads. Operations
// no client code calls throw NotSupportedException.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using CalbeVo.Security;
using PeltaTro.Sms;

namespace SmsServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true)]
    public partial class SmsServer : IAdmin, IEnvoiSMS, INetResponsive
    {
        private readonly object _lock = new object();

        private class Account { public int Id; public string Login; public byte[] Psw; public string Email; }
        private class Practitioner { public long Id; public long IdCyvelix; public int? IdCompte; public string Civility, Name, FirstName, Phone, Email, UserName; public bool Deleted; }
        private class Patient { public long Id; public int IdCyvelix; public long IdPraticien; public string Civility, Name, FirstName, Phone, Email; public int Delay_hour; public bool Deleted; }
        private class Sms
        {
            public long Id, IdCyvelixSender, IdClient;
            public string Text, Phone;
            public DateTime CreatedAt, PlannedAt;
            public DateTime? MeetingDate;
            public int? FauteuilIndex, Duration;
            public ESmsType Type;
            public EMessageStatus Status = EMessageStatus.WAITING;
            public bool Deleted, Archived;
        }

        private readonly List<Account> _accounts = new List<Account>();
        private readonly List<Practitioner> _practitioners = new List<Practitioner>();
        private readonly List<Patient> _patients = new List<Patient>();
        private readonly List<Sms> _sms = new List<Sms>();
        private readonly Dictionary<int, PractitionerSettings> _settings = new Dictionary<int, PractitionerSettings>();
        private readonly List<INetResponsiveCallback> _listeners = new List<INetResponsiveCallback>();

        private class WebAccount { public string Login, Password; public int Credit; }
        private readonly List<WebAccount> _webAccounts = new List<WebAccount>();
        private readonly Timer _sending;

        /// <param name="webAccountsFile">The SMS web site's accounts, "login;password;credit" a line;
        /// none without a file.</param>
        public SmsServer(string webAccountsFile = null)
        {
            if (webAccountsFile != null)
            {
                foreach (var line in File.ReadAllLines(webAccountsFile).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
                {
                    var f = line.Split(';');
                    _webAccounts.Add(new WebAccount { Login = f[0], Password = f.Length > 1 ? f[1] : "", Credit = f.Length > 2 ? int.Parse(f[2]) : 0 });
                }
            }
            // The server sends the messages whose time has come, as it goes.
            _sending = new Timer(_ => { lock (_lock) SendDue(); }, null, 1000, 1000);
        }

        public Uri CyvelixWebApiUri { get; private set; }

        // ---------------------------------------------------------------- accounts
        public void insertCompte(string login, byte[] psw, string email, ref long id_Compte)
        {
            lock (_lock)
            {
                var a = new Account { Id = _accounts.Count + 1, Login = login, Psw = psw, Email = email };
                _accounts.Add(a);
                id_Compte = a.Id;
            }
        }

        public bool updateCompte(int id_compte, string login, byte[] bPsw, string email)
        {
            lock (_lock)
            {
                var a = _accounts.FirstOrDefault(x => x.Id == id_compte);
                if (a == null) return false;
                a.Login = login; a.Psw = bPsw; a.Email = email;
                return true;
            }
        }

        public bool findCompte(ref string login, ref bool finding, ref int id_Compte, ref byte[] bPsw, ref string email)
        {
            lock (_lock)
            {
                string l = login;
                var a = _accounts.FirstOrDefault(x => x.Login == l);
                finding = a != null;
                if (a != null) { id_Compte = a.Id; bPsw = a.Psw; email = a.Email; }
                return true;
            }
        }

        public dsSMS.tbCompteDataTable getInfosCompte(int idCompte)
        {
            lock (_lock)
            {
                var t = new dsSMS.tbCompteDataTable();
                foreach (var a in _accounts.Where(x => x.Id == idCompte))
                    t.Rows.Add(a.Id, a.Login, a.Psw, a.Email);
                return t;
            }
        }

        public bool updateComptePraticien(int id_Compte, int id_Praticien)
        {
            lock (_lock)
            {
                var p = _practitioners.FirstOrDefault(x => x.Id == id_Praticien);
                if (p == null || _accounts.All(a => a.Id != id_Compte)) return false;
                p.IdCompte = id_Compte;
                return true;
            }
        }

        /// <summary>
        /// The SMS web site answers: the account is valid when the site (the accounts file) or this
        /// server holds the login with that password; its credit is what the site's account bought
        /// less the messages sent by the practitioners of the accounts of that login.
        /// </summary>
        public bool VerifierCompte(string login, string psw, ref int nombreSMSReste, ref bool estCompteValide, ref bool bPasDeConnexion, ref string erreurMsg)
        {
            lock (_lock)
            {
                SendDue();
                estCompteValide = _webAccounts.Any(w => w.Login == login && w.Password == psw)
                    || _accounts.Any(a => a.Login == login && a.Psw != null && CryptageAESRijndael.Décode(a.Psw) == psw);
                bPasDeConnexion = false;
                nombreSMSReste = estCompteValide ? CreditLeft(login) : 0;
                erreurMsg = estCompteValide ? "" : "Le login ou le mot de passe ne sont pas valides";
                return true;
            }
        }

        /// <summary>
        /// The login of the account a practitioner is linked to, or null.
        /// </summary>
        private string AccountLogin(long idCyvelix)
        {
            var p = _practitioners.FirstOrDefault(x => x.IdCyvelix == idCyvelix && !x.Deleted);
            return p?.IdCompte == null ? null : _accounts.FirstOrDefault(a => a.Id == p.IdCompte)?.Login;
        }

        private int CreditLeft(string login)
        {
            int bought = _webAccounts.Where(w => w.Login == login).Sum(w => w.Credit);
            int sent = _sms.Count(s => s.Status == EMessageStatus.FINISHED && AccountLogin(s.IdCyvelixSender) == login);
            return Math.Max(0, bought - sent);
        }

        // ---------------------------------------------------------------- senders
        public bool ProcessSenders(Transmitter[] emetteurs)
        {
            lock (_lock)
            {
                foreach (var e in emetteurs)
                {
                    var p = _practitioners.FirstOrDefault(x => x.IdCyvelix == e.IdCyvelix);
                    if (e.Action == Transmitter.enumAction.DELETE)
                    {
                        if (p == null) return false;
                        p.Deleted = true;
                        continue;
                    }
                    if (p == null)
                    {
                        if (e.Action != Transmitter.enumAction.ADD) return false;
                        p = new Practitioner { Id = _practitioners.Count + 1, IdCyvelix = e.IdCyvelix };
                        _practitioners.Add(p);
                    }
                    p.Civility = e.Civilité; p.Name = e.Nom; p.FirstName = e.Prénom; p.Phone = e.Téléphone;
                    p.Email = e.EMail; p.UserName = e.UserName; p.Deleted = false;
                }
                return true;
            }
        }

        public dsSMS.tbPraticiensDataTable getPraticienByIDCyvelix(int IdPraticienCyvelix, ref string erreurMsg)
        {
            lock (_lock)
            {
                var t = new dsSMS.tbPraticiensDataTable();
                foreach (var p in _practitioners.Where(x => x.IdCyvelix == IdPraticienCyvelix))
                    t.Rows.Add(p.Id, p.IdCyvelix, (object)p.IdCompte ?? DBNull.Value, p.Civility, p.Name, p.FirstName, p.Phone, p.Email, p.Email, p.Deleted);
                return t;
            }
        }

        public PractitionerSettings GetSettingsForPractitioner(int practitionerPosition, out string errorMessage)
        {
            errorMessage = null;
            lock (_lock)
                return _settings.TryGetValue(practitionerPosition, out var s) ? s : null;
        }

        public bool SetSettingsForPractitioner(int practitionerPosition, PractitionerSettings settings, out string errorMessages)
        {
            errorMessages = null;
            lock (_lock)
            {
                var p = _practitioners.FirstOrDefault(x => x.IdCyvelix == practitionerPosition && !x.Deleted);
                if (p == null)
                {
                    errorMessages = "Aucun praticien à la position " + practitionerPosition;
                    return false;
                }
                settings.PraticienId = p.Id;
                _settings[practitionerPosition] = settings;
                return true;
            }
        }

        // ---------------------------------------------------------------- receivers
        public bool ProcessRecipients(Recipient[] destinataires)
        {
            lock (_lock)
            {
                foreach (var d in destinataires)
                {
                    var c = FindPatient((int)d.idClientCyvelix, d.Nom, d.Prénom, d.Téléphone);
                    if (d.Action == Transmitter.enumAction.DELETE)
                    {
                        if (c == null) return false;
                        c.Deleted = true;
                        continue;
                    }
                    if (c == null)
                    {
                        c = new Patient { Id = _patients.Count + 1, IdCyvelix = (int)d.idClientCyvelix };
                        _patients.Add(c);
                    }
                    c.Civility = d.Civilité; c.Name = d.Nom; c.FirstName = d.Prénom; c.Phone = d.Téléphone;
                    c.Email = d.EMail; c.Delay_hour = d.DélaisDeRappel; c.Deleted = false;
                }
                return true;
            }
        }

        private Patient FindPatient(int idCyvelix, string name, string firstName, string phone)
        {
            return idCyvelix > 0
                ? _patients.FirstOrDefault(x => x.IdCyvelix == idCyvelix)
                : _patients.FirstOrDefault(x => x.IdCyvelix <= 0 && string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(x.FirstName ?? "", firstName ?? "", StringComparison.OrdinalIgnoreCase) && x.Phone == phone);
        }

        private dsSMS.tbClientsDataTable ClientsTable(IEnumerable<Patient> patients)
        {
            var t = new dsSMS.tbClientsDataTable();
            foreach (var c in patients)
                t.Rows.Add(c.Id, c.IdCyvelix, c.Civility, c.Name, c.FirstName, c.Phone, c.Email, c.Delay_hour);
            return t;
        }

        public dsSMS.tbClientsDataTable getClientByIDCyvelix(int IdClientCyvelix, ref string erreurMsg)
        {
            lock (_lock)
                return ClientsTable(_patients.Where(x => x.IdCyvelix == IdClientCyvelix && !x.Deleted));
        }

        public dsSMS.tbClientsDataTable getClientByNameAndFirstnameAndPhoneNumber(string name, string firstname, string phoneNumber, ref string erreurMsg)
        {
            lock (_lock)
            {
                var c = FindPatient(0, name, firstname, phoneNumber);
                return ClientsTable(c != null && !c.Deleted ? new[] { c } : new Patient[0]);
            }
        }

        public dsSMS.tbClientsDataTable getContactsByIdPraticien(int idPraticien, ref string erreurMsg)
        {
            lock (_lock)
                return ClientsTable(_patients.Where(x => !x.Deleted && (idPraticien < 0 || x.IdPraticien == idPraticien)));
        }
    }
}
