/*
 * Presents one ClientCarteAdri record as a bindable view model. The implicit conversion copies the
 * identity fields and derives the insured and payer flags. It then calls FillAdresse,
 * FillDroitsAMC and FillDroitsAMO to build the display strings, and yields null if any step fails
 * or throws. The address, identity, AMO and AMC selection flags send a
 * DataSelectionNotificationMessage through the MVVM Light messenger when they turn on, tagged with
 * NomSource and the sending instance. IsAMCEnabled is recomputed from BaseCarte, NomSource and
 * IsSelectedAMO whenever either of the last two is set. The instance also listens to the dossier
 * conflict service resolved in its constructor, and Dispose detaches those handlers.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using CommonServiceLocator;
using PeltaTro.EntitiesV3;
using PeltaTro.Extensions;
using BeldaZo.Manager;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using AssistantContext;
using PeltaTro.EntitySV;
using GalaSoft.MvvmLight.Command;
using CalbeVo.Diagnostic;
using LordaLin.Services;

namespace LordaLin.ViewModel
{
    public class DataClientViewModel : ViewModelBase, ICloneable, IDisposable
    {
        /// <summary>
        /// Prefix of the info log line written by SendDataSelectionMessage before each message is
        /// sent.
        /// </summary>
        private const string LogPrefix = "CV - DataClientViewModel";

        private readonly IDossierConflictSynchronisationService _dossierConflictSynchronisationService;
        private readonly ILogManager _logger;

        /// <summary>
        /// Backing state for ComparerMode, IsComparerSelected and ComparerIndex; the index starts
        /// at -1, and nothing in this class reads or changes these fields except their own
        /// properties.
        /// </summary>
        private CarteVitaleViewModel.WindowCompareMode _ComparerMode = CarteVitaleViewModel.WindowCompareMode.Normal;
        private bool _IsComparerSelected = false;
        private int _ComparerIndex = -1;

        /// <summary>
        /// Notify will notify other data client view model when this one is "edited" by the user.
        /// </summary>
        public bool Notify { get; set; } = true;

        /// <summary>
        /// CheckBoxLocked will lock the selection when one is selected. It can be useful when only one of the data client view model should be selected at the same time.
        /// </summary>
        public bool CheckBoxLocked { get; set; } = true;

        /// <summary>
        /// Contructor.
        /// </summary>
        public DataClientViewModel()
        {
            // Any failure of the service locator is swallowed, so either field may stay null.
            // Every later use of _logger goes through ?., and the conflict service is only touched
            // after a null check.
            try
            {
                this._logger = ServiceLocator.Current.GetInstance<ILogManager>();

                this._dossierConflictSynchronisationService = ServiceLocator.Current.GetInstance<IDossierConflictSynchronisationService>();
            }
            catch { }

            if (this._dossierConflictSynchronisationService != null)
            {
                // These delegates capture this instance, so the service keeps a reference to it
                // and keeps calling it until Dispose removes them.
                this._dossierConflictSynchronisationService.OnDossierConflict += SignalDossierConflict;
                this._dossierConflictSynchronisationService.OnDossierConflictSolved += SolveDossierConflict;
            }
        }

        /// <summary>
        /// Implements IDisposable.
        /// Do not make this method virtual.
        /// A derived class should not be able to override this method.
        /// </summary>
        public void Dispose()
        {
            // Removes the two handlers added in the constructor. Without this step the service
            // goes on invoking SignalDossierConflict and SolveDossierConflict on an instance the
            // caller has finished with.
            if (this._dossierConflictSynchronisationService != null)
            {
                this._dossierConflictSynchronisationService.OnDossierConflict -= SignalDossierConflict;
                this._dossierConflictSynchronisationService.OnDossierConflictSolved -= SolveDossierConflict;
            }
        }

        public CarteVitaleViewModel.WindowCompareMode ComparerMode
        {
            get { return _ComparerMode; }
            set { Set(ref _ComparerMode, value); }
        }

        public bool IsComparerSelected
        {
            get { return this._IsComparerSelected; }
            set { Set(ref this._IsComparerSelected, value); }
        }

        public int ComparerIndex
        {
            get { return this._ComparerIndex; }
            set { this.Set(ref this._ComparerIndex, value); }
        }

        /// <summary>
        /// Record that CheckEnableAMC and the Fill methods read from. It is assigned only inside
        /// the implicit conversion, so an instance built with the plain constructor has it null.
        /// </summary>
        public ClientCarteAdri BaseCarte { get; private set; }

        private DataSelectionSource _NomSource = DataSelectionSource.Aucune;
        public DataSelectionSource NomSource
        {
            get { return _NomSource; }
            set
            {
                // The setter calls CheckEnableAMC after storing the value, so it depends on
                // BaseCarte being assigned before NomSource is set.
                Set(ref _NomSource, value);
                CheckEnableAMC();
            }
        }
        public void CheckEnableAMC()
        {
            // AMC stays enabled only when the record's AMC does not come from AMO and either the
            // source is not ADRi or AMO is selected. For example, source ADRi with IsSelectedAMO
            // false gives false; the same source with AMO selected gives true.
            IsAMCEnabled = !BaseCarte.IsAMCFromAMO() 
                && (NomSource != DataSelectionSource.ADRi || IsSelectedAMO);
        }

        #region Propriétés pour le visuel uniquement

        private string _nom = "";
        public string Nom
        {
            get { return _nom; }
            set { Set(ref _nom, value); }
        }

        private string _prenom = "";
        public string Prenom
        {
            get { return _prenom; }
            set { Set(ref _prenom, value); }
        }

        private string _numSS = "";
        public string NumeroSS
        {
            get { return _numSS; }
            set
            {
                // Only a 15-character value is stored, split into groups of 1, 2, 2, 2, 3, 3 and 2
                // characters: "123456789012345" becomes "1 23 45 67 890 123 45". Any other length
                // leaves the previous value in place.
                if (value.Length == 15)
                    Set(ref _numSS, value.Substring(0, 1) + " " + value.Substring(1, 2) + " " + value.Substring(3, 2) + " " + value.Substring(5, 2) + " " + value.Substring(7, 3) + " " + value.Substring(10, 3) + " " + value.Substring(13, 2));
            }
        }

        private string _DateNaissanceStr;
        public string DateNaissanceStr
        {
            get { return _DateNaissanceStr; }
            set { Set(ref _DateNaissanceStr, value); }
        }

        private DateTime _DateNaissance;
        public DateTime DateNaissance
        {
            get { return _DateNaissance; }
            set
            {
                if (Set(ref _DateNaissance, value))
                {
                    CultureInfo formater = new CultureInfo("fr-FR");
                }
            }
        }

        private string _adresse = "";
        public string Adresse
        {
            get { return _adresse; }
            set { Set(ref _adresse, value); }
        }

        private bool _IsSelectedAdresse = false;
        public bool IsSelectedAdresse
        {
            get { return this._IsSelectedAdresse; }
            set
            {
                // While CheckBoxLocked is true a false value is ignored, so a selection can be
                // turned on but not cleared. A message is sent only when the value actually
                // changes to true, never when it is cleared.
                if (!this.CheckBoxLocked || value)
                    if (Set(ref this._IsSelectedAdresse, value) && value)
                        SendDataSelectionMessage(DataSelectionType.Adresse);
            }
        }

        private bool _IsSelectedIdentite = false;
        public bool IsSelectedIdentite
        {
            get { return this._IsSelectedIdentite; }
            set
            {
                // Same lock and notification rule as IsSelectedAdresse, tagged as Identite.
                if (!this.CheckBoxLocked || value)
                    if (Set(ref this._IsSelectedIdentite, value) && value)
                        SendDataSelectionMessage(DataSelectionType.Identite);
            }
        }

        public static implicit operator DataClientViewModel(ClientCarteAdri carteV3)
        {
            try
            {
                // DateNaissanceStr is built from DateNaissanceSV by integer division. For 850412:
                // day = 850412 − 8504×100 = 12, month = 8504 − 85×100 = 4, printed "04", and year
                // = 85 + 1900. The result is "12/04/1985".
                DataClientViewModel vm = new DataClientViewModel
                {
                    IDDossier = (int)carteV3.Client.EtatCivil.Numero,
                    Nom = carteV3.Client2.EtatCivilPatient.Nom,
                    Prenom = carteV3.Client2.EtatCivilPatient.Prenom,
                    NumeroSS = carteV3.Client.NumeroSS,
                    DateNaissance = carteV3.Client.DateNaissance,
                    DateNaissanceStr = string.Format("{0}/{1}/{2}",
                        // DD
                        (carteV3.Client.DateNaissanceSV - ((carteV3.Client.DateNaissanceSV / 100) * 100)).ToString("00"),
                        // MM
                        ((carteV3.Client.DateNaissanceSV / 100) - ((carteV3.Client.DateNaissanceSV / 10000) * 100)).ToString("00"),
                        // YY
                        ((carteV3.Client.DateNaissanceSV / 10000) + 1900)),
                    BaseCarte = carteV3,
                };

                // Assuré
                int estAssureTmp;
                // The record counts as insured only when CodeQualite parses as the integer 0; a
                // missing beneficiary gives a null string, which fails the parse and yields false.
                vm.EstAssure = int.TryParse(carteV3.Client2.BeneficiaireSV?.CodeQualite, out estAssureTmp) && estAssureTmp == 0;

                // EtatCivilPayeur
                EtatCivilV3 etatCivilPayeur;
                // The payer comes from Client when its name is not blank. Otherwise a new
                // EtatCivilV3 is copied from Client2 when that name is not blank, and otherwise
                // there is no payer, which leaves EstPayeur false.
                if (String.IsNullOrWhiteSpace(carteV3.Client.EtatCivilPayeur.Nom))
                    if (String.IsNullOrWhiteSpace(carteV3.Client2.EtatCivilPayeur.Nom))
                        etatCivilPayeur = null;
                    else
                        etatCivilPayeur = new EtatCivilV3
                        {
                            Civilite = carteV3.Client2.EtatCivilPayeur.Civilite,
                            Nom = carteV3.Client2.EtatCivilPayeur.Nom,
                            Prenom = carteV3.Client2.EtatCivilPayeur.Prenom,
                            Numero = carteV3.Client2.EtatCivilPayeur.Numero
                        };
                else
                    etatCivilPayeur = carteV3.Client.EtatCivilPayeur;

                // Payeur
                if (etatCivilPayeur != null)
                {
                    // Both sides are trimmed and lowercased as "nom prenom", so differences in
                    // case or outer spaces do not prevent a match.
                    string payeur = etatCivilPayeur.Nom.Trim().ToLowerInvariant() + " " + etatCivilPayeur.Prenom.Trim().ToLowerInvariant();
                    string patient = vm.Nom.Trim().ToLowerInvariant() + " " + vm.Prenom.Trim().ToLowerInvariant();
                    // String.Compare with two arguments is culture-sensitive; the patient is the
                    // payer only when the two normalised full names compare equal.
                    vm.EstPayeur = String.Compare(payeur, patient) == 0;
                }

                // On met à jour l'Adresse
                if (vm.BaseCarte.Client2.DateADRReference == DateTime.MinValue
                    || vm.BaseCarte.Client2.DateADR.Date < DateTime.Now.Date)
                    vm.BaseCarte.Client2.DateADRReference = DateTime.Now.Date;

                // On except la récupération des droits (dont l'adresse)
                bool resultSuccess = vm.FillAdresse(carteV3) & vm.FillDroitsAMC() & vm.FillDroitsAMO();

                // on modifie l'état de IsAMCEnabled
                vm.CheckEnableAMC();

                // resultSuccess joins the three Fill results with the non-short-circuit &, so all
                // three run and fill their fields even if an earlier one fails. Any false still
                // discards the view model and returns null. Before the fills run, DateADRReference
                // is reset to today when it is unset or when DateADR is earlier than today.
                return resultSuccess ? vm : null;
            }
            catch (Exception ex)
            {
                // A failure while resolving or calling the logger is also swallowed, so the
                // conversion never throws and reports any error as a null result.
                try
                {
                    ILogManager logger = ServiceLocator.Current.GetInstance<ILogManager>();
                    logger?.Error("CarteVitale - Conversion ClientCarteAdri => DataClientViewModel", ex);
                }
                catch { }
            }

            return null;
        }

        private bool _EstPayeur = false;
        public bool EstPayeur
        {
            get { return _EstPayeur; }
            set { Set(ref _EstPayeur, value); }
        }

        private bool _EstAssure = false;
        public bool EstAssure
        {
            get { return _EstAssure; }
            set { Set(ref _EstAssure, value); }
        }

        private string _droitsAMO = "";
        public string DroitsAMO
        {
            get { return _droitsAMO; }
            set { Set(ref _droitsAMO, value); }
        }

        private bool _isAMOOpen = false;
        public bool IsAMOOpen
        {
            get { return _isAMOOpen; }
            set { Set(ref _isAMOOpen, value); }
        }

        private bool _IsSelectedAMO = false;
        public bool IsSelectedAMO
        {
            get { return this._IsSelectedAMO; }
            set
            {
                // Same lock and notification rule as the other selection flags, tagged as AMO.
                if (value || !this.CheckBoxLocked)
                    if (Set(ref _IsSelectedAMO, value) && value)
                        SendDataSelectionMessage(DataSelectionType.AMO);

                // Runs on every assignment, including one rejected by the lock, so IsAMCEnabled
                // always reflects the current AMO selection.
                this.CheckEnableAMC();
            }
        }

        private bool _IsAMOEnabled = true;
        public bool IsAMOEnabled
        {
            get { return _IsAMOEnabled; }
            set { Set(ref _IsAMOEnabled, value); }
        }

        private string _Caisse = string.Empty;
        public string Caisse
        {
            get { return _Caisse; }
            set { Set(ref _Caisse, value); }
        }

        private string _Centre = string.Empty;
        public string Centre
        {
            get { return _Centre; }
            set { Set(ref _Centre, value); }
        }

        private string _MaterStr = string.Empty;
        public string MaterStr
        {
            get { return _MaterStr; }
            set { Set(ref _MaterStr, value); }
        }

        private DateTime _MaterDateDebut = DateTime.MinValue;
        public DateTime MaterDateDebut
        {
            get { return _MaterDateDebut; }
            set { Set(ref _MaterDateDebut, value); }
        }

        private DateTime _MaterDateFin = DateTime.MinValue;
        public DateTime MaterDateFin
        {
            get { return _MaterDateFin; }
            set { Set(ref _MaterDateFin, value); }
        }

        private bool _IsALD = false;
        public bool IsALD
        {
            get { return _IsALD; }
            set { Set(ref _IsALD, value); }
        }

        private string _ALDStr = string.Empty;
        public string ALDStr
        {
            get { return _ALDStr; }
            set { Set(ref _ALDStr, value); }
        }

        private bool _IsFSV = false;
        public bool IsFSV
        {
            get { return _IsFSV; }
            set { Set(ref _IsFSV, value); }
        }

        private string _FSVStr = string.Empty;
        public string FSVStr
        {
            get { return _FSVStr; }
            set { Set(ref _FSVStr, value); }
        }

        private string _ATStr = string.Empty;
        public string ATStr
        {
            get { return _ATStr; }
            set { Set(ref _ATStr, value); }
        }

        private string _CodeService = string.Empty;
        public string CodeService
        {
            get { return _CodeService; }
            set { Set(ref _CodeService, value); }
        }

        private string _CodeServiceStr = string.Empty;
        public string CodeServiceStr
        {
            get { return _CodeServiceStr; }
            set { Set(ref _CodeServiceStr, value); }
        }

        private string _droitsAMC = "";
        public string DroitsAMC
        {
            get { return _droitsAMC; }
            set { Set(ref _droitsAMC, value); }
        }

        private bool _isAMCOpen = false;
        public bool IsAMCOpen
        {
            get { return _isAMCOpen; }
            set { Set(ref _isAMCOpen, value); }
        }

        private bool _IsAMCEnabled = true;
        public bool IsAMCEnabled
        {
            get { return _IsAMCEnabled; }
            set { Set(ref _IsAMCEnabled, value); }
        }

        private bool _IsSelectedAMC = false;
        public bool IsSelectedAMC
        {
            get { return this._IsSelectedAMC; }
            set
            {
                // Same lock and notification rule as the other selection flags, tagged as AMC.
                if (!this.CheckBoxLocked || value)
                    if (Set(ref this._IsSelectedAMC, value) && value)
                        SendDataSelectionMessage(DataSelectionType.AMC);
            }
        }

        private int _IDDossier = -1;
        public int IDDossier
        {
            get { return this._IDDossier; }
            set { this.Set(ref this._IDDossier, value); }
        }
        #endregion

        #region Méthodes

        /// <summary>
        /// Builds Adresse from the beneficiary's five address lines. It falls back to the client's
        /// address only when those lines produce nothing. It returns true on success, or false
        /// after logging an exception, in which case Adresse keeps its previous value.
        /// </summary>
        public bool FillAdresse(ClientCarteAdri ClientBase)
        {
            try
            {
                StringBuilder s = new StringBuilder();

                BeneficiaireV3 benef = ClientBase.Client2.BeneficiaireSV;
                if (benef != null)
                {
                    if (!String.IsNullOrWhiteSpace(benef.Adresse1))
                        s.AppendLine(benef.Adresse1);

                    // A line is skipped when its text already appears anywhere in what has been
                    // gathered, as a substring check. With Adresse1 "3 RUE DU PORT" and Adresse2
                    // "RUE DU PORT", only the first is kept.
                    if (!String.IsNullOrWhiteSpace(benef.Adresse2) && !s.ToString().Contains(benef.Adresse2))
                        s.AppendLine(benef.Adresse2);

                    if (!String.IsNullOrWhiteSpace(benef.Adresse3) && !s.ToString().Contains(benef.Adresse3))
                        s.AppendLine(benef.Adresse3);

                    if (!String.IsNullOrWhiteSpace(benef.Adresse4) && !s.ToString().Contains(benef.Adresse4))
                        s.AppendLine(benef.Adresse4);

                    // The fifth line is appended without a newline, and the final Trim removes the
                    // newline that ends an earlier last line.
                    if (!String.IsNullOrWhiteSpace(benef.Adresse5) && !s.ToString().Contains(benef.Adresse5))
                        s.Append(benef.Adresse5);
                }

                // Whitespace-only output counts as empty, so the client fallback also applies when
                // every beneficiary line is blank or the beneficiary is null.
                if (String.IsNullOrWhiteSpace(s.ToString()))
                {
                    ClientV3 client = ClientBase.Client;
                    if (client != null)
                    {
                        if (!String.IsNullOrWhiteSpace(client.Adresse1))
                            s.AppendLine(client.Adresse1);

                        if (!String.IsNullOrWhiteSpace(client.Adresse2) && !s.ToString().Contains(client.Adresse2))
                            s.AppendLine(client.Adresse2);

                        // Postal code and city share the last line, giving for example "75001
                        // PARIS", with no newline before the postal code other than the one ending
                        // Adresse2.
                        if (!String.IsNullOrWhiteSpace(client.CodePostal) && !s.ToString().Contains(client.CodePostal))
                            s.Append(client.CodePostal);

                        if (!String.IsNullOrWhiteSpace(client.Ville) && !s.ToString().Contains(client.Ville))
                            s.Append(" " + client.Ville);
                    }
                }

                Adresse = s.ToString().Trim();

                return true;
            }
            catch (Exception ex)
            {
                this._logger?.Error("CV - DataClientViewModel - FillAdresse", ex);
            }

            return false;
        }

        public bool FillDroitsAMO()
        {
            try
            {
                StringBuilder s = new StringBuilder();

                // The first line is "Droits ouverts" or "Droits fermés". When rights are open and
                // the beneficiary's AMO service code matches an entry in
                // ParamSVRepository.ServiceAMOs, the label of the first matching entry goes on a
                // second line; with no match, only the first line remains.
                if (this.BaseCarte.IsDroitsAMO())
                {
                    s.AppendLine("Droits ouverts");
                    IsAMOOpen = true;

                    if (!String.IsNullOrWhiteSpace(BaseCarte.CarteVitale?.Beneficiaire?.CodeServiceAMO))
                    {
                        ServiceAMOSV service = ParamSVRepository.ServiceAMOs.Find(x => x.Code == BaseCarte.CarteVitale.Beneficiaire.CodeServiceAMO);
                        if (service != null)
                            s.Append(service.Libelle);
                    }
                }
                else
                {
                    s.Append("Droits fermés");
                    IsAMOOpen = false;
                }

                DroitsAMO = s.ToString().Trim();
                // Caisse, Centre and CodeService become null when any link in their chain is null;
                // GetCodeServiceStr turns a null code into "Aucun".
                Caisse = BaseCarte.Client2?.AssureSV?.CodeCaisse;
                Centre = BaseCarte.Client2?.AssureSV?.CodeCentre;

                CodeService = BaseCarte.CarteVitale?.Beneficiaire?.CodeServiceAMO;
                CodeServiceStr = this.GetCodeServiceStr(CodeService);

                // The reference date is the one set by the implicit conversion, usually today.
                // Maternity and coverage periods are matched against it inclusively at both ends.
                DateTime DateRef = BaseCarte.Client2.DateADRReference.Date;

                // A maternity period covering the reference date takes priority. Coverage periods
                // are searched only when there is none and PeriodeDroits reports at least one
                // coverage code.
                DatePeriodeV3 periodeMat = BaseCarte.PeriodesMaternite?.PeriodeDef.FirstOrDefault(x => x.DateDebut <= DateRef && x.DateFin >= DateRef);
                if (periodeMat != null)
                {
                    MaterDateDebut = periodeMat.DateDebut;
                    MaterDateFin = periodeMat.DateFin;
                    MaterStr = "Du " + periodeMat.DateDebut.ToShortDateString() + " au " + periodeMat.DateFin.ToShortDateString();
                }
                else if (BaseCarte.PeriodeDroits != null && BaseCarte.PeriodeDroits.NbCodeCouverture > 0)
                {
                    CouverturePeriodeV3 periodeCouv = BaseCarte.PeriodeDroits.ListePeriodeDroitsCouv.FirstOrDefault(x => x.DateDebut <= DateRef && x.DateFin >= DateRef);
                    // A coverage period is accepted only when its CodeSituation has at least four
                    // characters and its characters at positions 1 to 3 equal "103". The length
                    // check keeps Substring from throwing on shorter codes.
                    if (periodeCouv != null && periodeCouv.CodeSituation.Length >= 4 && periodeCouv.CodeSituation.Substring(1, 3) == "103")
                    {
                        MaterDateDebut = periodeCouv.DateDebut;
                        MaterDateFin = periodeCouv.DateFin;
                        MaterStr = "Du " + periodeCouv.DateDebut.ToShortDateString() + " au " + periodeCouv.DateFin.ToShortDateString();
                    }
                }

                // When no period matched, MaterStr still holds its initial empty string and is
                // replaced by "Aucune", while the two dates stay at DateTime.MinValue.
                if (String.IsNullOrWhiteSpace(MaterStr))
                    MaterStr = "Aucune";

                IsALD = BaseCarte.IsALD();
                ALDStr = IsALD ? "ALD Liste" : "Pas d'ALD";

                IsFSV = BaseCarte.IsFSV();
                FSVStr = IsFSV ? "FSV Liste" : "Pas de FSV";

                // The AT text uses Client2.GestionnaireAT first, then CarteVitale.AT.DestAT, and
                // "Aucun" when both are blank or missing.
                if (String.IsNullOrWhiteSpace(BaseCarte.Client2.GestionnaireAT) && (BaseCarte.CarteVitale == null || String.IsNullOrWhiteSpace(BaseCarte.CarteVitale.AT?.DestAT)))
                    ATStr = "Aucun";
                else if (!String.IsNullOrWhiteSpace(BaseCarte.Client2.GestionnaireAT))
                    ATStr = BaseCarte.Client2.GestionnaireAT;
                else
                    ATStr = BaseCarte.CarteVitale.AT.DestAT;

                return true;
            }
            catch (Exception ex)
            {
                this._logger?.Error("CV - DataClientViewModel - FillDroitsAMO", ex);
            }

            return false;
        }

        /// <summary>
        /// Maps a numeric service code to a label. The text is parsed as a short, so "01" and "1"
        /// both give "1 - CSS". A blank value, a value that does not parse or lies outside the
        /// short range, and any unlisted number all give "Aucun".
        /// </summary>
        private string GetCodeServiceStr(string code)
        {
            string codeService = "Aucun";
            if (String.IsNullOrWhiteSpace(code))
                return codeService;

            short tmpCode;
            if (short.TryParse(code, out tmpCode))
            {
                switch (tmpCode)
                {
                    case 1:
                        codeService = "1 - CSS";
                        break;
                    case 2:
                        codeService = "2 - CSS";
                        break;
                    case 3:
                        codeService = "3 - CSS";
                        break;
                    case 10:
                        codeService = "10 - Sortant CSS";
                        break;
                    case 11:
                        codeService = "11 - ACS TP AMO";
                        break;
                    case 12:
                        codeService = "12 - ACS A";
                        break;
                    case 13:
                        codeService = "13 - ACS B";
                        break;
                    case 14:
                        codeService = "14 - ACS C";
                        break;
                }
            }

            return codeService;
        }

        /// <summary>
        /// The first line names an attestation, which takes priority over a mutuelle, or says
        /// "Aucune mutuelle". It returns false only after logging an exception.
        /// </summary>
        public bool FillDroitsAMC()
        {
            try
            {
                StringBuilder s = new StringBuilder();

                if (BaseCarte.IsAttestation())
                {
                    s.AppendLine("Attestation : " + BaseCarte.GetNumeroAttestation());
                }
                else if (BaseCarte.IsMutuelle())
                {
                    s.AppendLine("Mutuelle : " + BaseCarte.GetNumeroMutuelle());
                }
                else
                {
                    s.AppendLine("Aucune mutuelle");
                }

                // An attestation or mutuelle without AMC rights adds "Droits fermés". AMC rights
                // add "Droits ouverts", even under "Aucune mutuelle". With neither, only one line
                // is shown and IsAMCOpen keeps its earlier value.
                if ((BaseCarte.IsAttestation() || BaseCarte.IsMutuelle()) && !BaseCarte.IsDroitsAMC())
                {
                    s.Append("Droits fermés");
                    IsAMCOpen = false;
                }
                else if (BaseCarte.IsDroitsAMC())
                {
                    s.Append("Droits ouverts");
                    IsAMCOpen = true;
                }

                DroitsAMC = s.ToString().Trim();

                return true;
            }
            catch (Exception ex)
            {
                this._logger?.Error("CV - DataClientViewModel - FillDroitsAMC", ex);
            }

            return false;
        }

        #endregion

        #region Méthodes Privées

        private void SolveDossierConflict(int id)
        {
            // Only a resolution for this instance's own dossier clears the flag; resolutions for
            // other ids leave it as it is.
            if (id == this.IDDossier)
                this.DossierConflict = false;
        }

        private void SignalDossierConflict(int id)
        {
            // Sets the flag when the id matches and clears it for any other id, so a conflict
            // signalled for another dossier also clears this one.
            this.DossierConflict = id == this.IDDossier;
        }

        /// <summary>
        /// Send a message to notify the user selected some data (concern left column of data).
        /// </summary>
        /// <param name="type">Data type selected.</param>
        private void SendDataSelectionMessage(DataSelectionType type)
        {
            // With Notify false, selections change locally but no other view model is told.
            if (!this.Notify)
                return;

            this._logger?.Info(LogPrefix + " => Envoi d'un message DataSelectionNotificationMessage");
            // The message carries NomSource, the selected data type and this instance, so
            // receivers can tell which source sent it and which entry to act on.
            MessengerInstance.Send(new DataSelectionNotificationMessage(MvvmMessengerHelper.DATASELECTION) { Source = this.NomSource, DataType = type, DataSender = this });
        }

        #endregion

        #region ICloneable

        public object Clone()
        {
            // The copy is shallow: it shares BaseCarte and the services, and because the
            // constructor does not run, the clone is not itself subscribed to the conflict events.
            return this.MemberwiseClone();
        }

        #endregion

        private PatientMatchLevel _DMatchLevel;
        public PatientMatchLevel DMatchLevel
        {
            get { return this._DMatchLevel; }
            set { this.Set(ref this._DMatchLevel, value); }
        }

        private bool _DossierConflict = false;

        public bool DossierConflict
        {
            get { return this._DossierConflict; }
            set { this.Set(ref this._DossierConflict, value); }
        }
    }
}
