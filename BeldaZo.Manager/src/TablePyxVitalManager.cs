/*
 * Loads four reference tables from one directory into in-memory lists and answers lookups on them:
 * ceilings per CCAM code and care basket, opposable regroupings, CCAM code to regrouping pairs,
 * and AMO organisms. InitAsync must run before any lookup; it checks the directory, creates the
 * lists, then reads each table in turn with its own reader. Each reader logs and returns null when
 * its file is missing or a read fails, and InitAsync turns that null into an empty list, so one
 * bad table leaves the others loaded. The ceiling lookups filter on validity dates, and
 * FindOrganismeByNumero splits a number into regime, caisse and centre.
 */
using CalbeVo.Diagnostic;
using PeltaTro.ElviMex.AMCPyx;
using BeldaZo.Manager.Managers.Abstract;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BeldaZo.Manager
{
    /// <summary>
    /// Gestion du chargement des tables pyxvitale
    /// </summary>
    public class TablePyxVitalManager : ITablePyxVitalManager
    {
        /// <summary>
        /// File names that InitAsync joins to the directory it is given.
        /// </summary>
        private const string TABLE_PLAFOND_CD2018 = "Plafonds.tab";

        private const string TABLE_REGROUPEMENT_OPPOSABLE = "Table2t.tab";

        private const string TABLE_CODE_CCAM_REGROUPEMENT = "ActeCodeRegroupement.csv";

        private const string TABLE_ORGANISME = "An3_421.tab";

        private const string TABLE_ORGANISME_ADRESSE = "Orgadr.tab";

        /// <summary>
        /// logger
        /// </summary>
        protected readonly ILogManager _logger;

        #region TDV

        /// <summary>
        /// Liste des plafond des codes ccam 2018
        /// </summary>
        private List<CeilingCcamCode> _listePlafondCD2018;

        /// <summary>
        /// list regroupement opposable
        /// </summary>
        private List<RegroupementOpposable> _listeRegroupementOpposable;

        /// <summary>
        /// Liste code ccam regroupement
        /// </summary>
        private List<CodeCcamRegroupement> _listeCodeCcamRegroupement;

        /// <summary>
        /// Liste des organismes
        /// </summary>
        private List<OrganismeAMO> _listeOrganisme;

        /// <summary>
        /// Null until InitAsync has run, so the ceiling lookups built on it throw before then.
        /// </summary>
        public IEnumerable<CeilingCcamCode> ListePlafondCD2018 => _listePlafondCD2018;

        public IEnumerable<RegroupementOpposable> ListeRegroupementOpposable => _listeRegroupementOpposable;

        public IEnumerable<CodeCcamRegroupement> ListeCodeCcamRegroupement => _listeCodeCcamRegroupement;

        public IEnumerable<OrganismeAMO> ListeOrganisme => _listeOrganisme;

        public TablePyxVitalManager(ILogManager logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Chargement des tables tarifaire pyxvital
        /// </summary>
        /// <param name="pathTablePyx"></param>
        /// <returns></returns>
        public async Task InitAsync(string pathTablePyx)
        {
            string msg;

            // A missing directory is logged and thrown; any other problem with a table only leaves
            // that table empty.
            if (!Directory.Exists(pathTablePyx))
            {
                msg = "Le chemin des fichiers de tables pyxvital n'existe pas: " + pathTablePyx;
                _logger.Error(msg);
                throw new Exception(msg);
            }

            // The lists are new on each call, so running InitAsync again replaces the previous
            // content rather than adding to it.
            _listePlafondCD2018 = new List<CeilingCcamCode>();
            _listeRegroupementOpposable = new List<RegroupementOpposable>();
            _listeCodeCcamRegroupement = new List<CodeCcamRegroupement>();
            _listeOrganisme = new List<OrganismeAMO>();

            //Plafond
            _listePlafondCD2018.AddRange(await ReadTablePlafondPanierDeSoin(Path.Combine(pathTablePyx, TABLE_PLAFOND_CD2018)) ?? new List<CeilingCcamCode>());

            //regroupement opposable
            _listeRegroupementOpposable.AddRange(await ReadTableRegroupementOpposable(Path.Combine(pathTablePyx, TABLE_REGROUPEMENT_OPPOSABLE)) ?? new List<RegroupementOpposable>());

            //Code ccam regroupement
            _listeCodeCcamRegroupement.AddRange(await ReadTableCodeCcamRegroupement(Path.Combine(pathTablePyx, TABLE_CODE_CCAM_REGROUPEMENT)) ?? new List<CodeCcamRegroupement>());

            //Organisme AMO
            _listeOrganisme.AddRange(await ReadTableOrganismeAsync(Path.Combine(pathTablePyx, TABLE_ORGANISME)) ?? new List<OrganismeAMO>());
        }

        /// <summary>
        /// Retourne le plafond d'un code ccam
        /// </summary>
        /// <param name="ccamCode"></param>
        /// <param name="isCMU"></param>
        /// <returns></returns>
        public CeilingCcamCode GetCeilingByCcamCode(string ccamCode, bool isCMU = false, DateTime? d = null)
        {
            // Without a date the current local time is used; both validity bounds are inclusive.
            var date = d == null ? DateTime.Now : (DateTime)d;
            // The code comparison ignores case through ToUpper. With isCMU only entries of the CSS
            // basket qualify, otherwise only entries of the other baskets, and the first match in
            // file order wins.
            var result = ListePlafondCD2018
                .FirstOrDefault(x =>
                    x.Codes.ToUpper() == ccamCode.ToUpper()
                    && x.ValidFrom <= date
                    && date <= x.ValidTo
                    && ((isCMU == false && x.Panier != PanierDeSoinPlafond.CSS)
                        || (isCMU && x.Panier == PanierDeSoinPlafond.CSS)
                ));

            // When no CSS entry fits, the search runs again over the other baskets with the same
            // date, so a code listed only under Aucun still returns that entry for a CMU request.
            if (isCMU && result == null)
            {
                return GetCeilingByCcamCode(ccamCode, false, date);
            }
            return result;
        }

        /// <summary>
        /// Retourne le plafond d'un code ccam
        /// </summary>
        /// <param name="ccamCode"></param>
        /// <returns></returns>
        public IEnumerable<CeilingCcamCode> GetCeilingsByCcamCode(string ccamCode)
        {
            // Only the stored code is upper-cased, so ccamCode matches only when it is given in
            // upper case; no date filter applies, and the query runs lazily when enumerated.
            var result = ListePlafondCD2018.Where(x => x.Codes.ToUpper() == ccamCode);
            return result;
        }

        /// <summary>
        /// Retourne les plafonds 2018
        /// </summary>
        /// <returns></returns>
        public IEnumerable<CeilingCcamCode> GetCeilingsAsync(DateTime? d = null)
        {
            var date = d == null ? DateTime.Now : (DateTime)d;

            // A null bound counts as open, so an entry without dates is always returned; the
            // result is a lazy query evaluated each time it is enumerated.
            var lstResult = ListePlafondCD2018
                .Where(x =>
                (x.ValidFrom == null || (x.ValidFrom != null && x.ValidFrom <= date))
                && (x.ValidTo == null || (x.ValidTo != null && date <= x.ValidTo))
                );

            return lstResult;
        }

        /// <summary>
        /// Recherche d'un organisme à partir de son numéro (régime, caisse, centre)
        /// </summary>
        /// <param name="numero"></param>
        /// <returns></returns>
        public OrganismeAMO FindOrganismeByNumero(string numero)
        {
            // Blank, too short or non-numeric numbers give null rather than an exception.
            if (string.IsNullOrWhiteSpace(numero))
            {
                return null;
            }

            // Spaces are dropped first, so "01 751 0010" reads as "017510010": regime 1 from the
            // first two digits, caisse 751 from the next three, centre 10 from the next four.
            numero = numero.Replace(" ", "");

            if (numero.Length < 5)
            {
                return null;
            }

            if (!int.TryParse(numero.Substring(0, 2), out int regime)
                || !int.TryParse(numero.Substring(2, 3), out int caisse))
            {
                return null;
            }

            // With fewer than nine characters, or a centre that does not parse, the centre stays
            // 0.
            int codeCentre = 0;
            if (numero.Length >= 9)
            {
                int.TryParse(numero.Substring(5, 4), out codeCentre);
            }

            // An organism matches on regime and caisse plus either the exact centre or a centre
            // written "Tous". The first match in file order is returned, and null comes back when
            // InitAsync has not run.
            return _listeOrganisme?
                .Where(x => x.CodeRegime == regime
                    && x.CodeCaisse == caisse
                    && (x.CodeCentre == codeCentre || x.CodeCentreString == "Tous"))
                .FirstOrDefault();
        }

        /// <summary>
        /// Lecture de la table des plafonds par panier de soins
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private async Task<IEnumerable<CeilingCcamCode>> ReadTablePlafondPanierDeSoin(string fileName)
        {
            if (!File.Exists(fileName))
            {
                _logger.Error("La table des plafonds des paniers de soins non trouvé: " + fileName);
                return null;
            }

            var lst = new List<CeilingCcamCode>();

            try
            {
                // A cloned culture changes the two-digit year window without touching the thread's
                // culture: with TwoDigitYearMax 2069, "31/12/69" reads as 2069 and "01/01/70" as
                // 1970.
                var ci = Thread.CurrentThread.CurrentCulture.Clone() as CultureInfo;
                ci.DateTimeFormat.Calendar.TwoDigitYearMax = 2069;

                using (var fs = File.OpenRead(fileName))
                using (var sr = new StreamReader(fs, Encoding.Default))
                {
                    string line;

                    do
                    {
                        line = await sr.ReadLineAsync();

                        var asplit = line.Split(',');

                        // Each line holds six fields: code, basket, CMU flat rate, start date, end
                        // date and ceiling; lines with another field count are skipped.
                        if (asplit.Length == 6)
                        {
                            var enreg = new CeilingCcamCode { Codes = asplit[0] };

                            // A basket name that does not parse leaves Aucun.
                            enreg.Panier = PanierDeSoinPlafond.Aucun;

                            if (Enum.TryParse(asplit[1], out PanierDeSoinPlafond panier))
                                enreg.Panier = panier;

                            // The value "so" is stored as an empty string.
                            enreg.ForfaitCmuc = asplit[2] == "so" ? string.Empty : asplit[2];

                            // Unreadable dates leave the widest bounds, MinValue and MaxValue, so
                            // the entry has no limit on that side.
                            enreg.ValidFrom = DateTime.MinValue;
                            if (DateTime.TryParseExact(asplit[3],
                                    "dd/MM/yy", ci, DateTimeStyles.AssumeLocal, out var dInf))
                                enreg.ValidFrom = dInf;

                            enreg.ValidTo = DateTime.MaxValue;
                            if (DateTime.TryParseExact(asplit[4],
                                    "dd/MM/yy", ci, DateTimeStyles.AssumeLocal, out var dSup))
                                enreg.ValidTo = dSup;

                            // The ceiling is stored in hundredths and read with the current
                            // culture: "1250" becomes 12.5. A line whose ceiling does not parse is
                            // dropped.
                            enreg.Plafond = 0.0;
                            if (double.TryParse(asplit[5], out double plafond))
                            {
                                enreg.Plafond = plafond / 100.0;
                                lst.Add(enreg);
                            }
                        }
                    }
                    while (!sr.EndOfStream);
                }
            }
            catch (Exception ex)
            {
                // Any exception while reading discards the whole table: null is returned and
                // InitAsync keeps an empty list.
                _logger.Error("Erreur sur la lecture de la table de regroupement", ex);
                lst = null;
            }

            return lst;
        }

        /// <summary>
        /// Lecture de la table des regroupements opposables
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private async Task<IEnumerable<RegroupementOpposable>> ReadTableRegroupementOpposable(string fileName)
        {
            if (!File.Exists(fileName))
            {
                _logger.Error("La table des regroupements opposables non trouvé: " + fileName);
                return null;
            }

            var lst = new List<RegroupementOpposable>();

            try
            {
                using (var fs = File.OpenRead(fileName))
                using (var sr = new StreamReader(fs, Encoding.Default))
                {
                    string line;
                    
                    do
                    {
                        line = await sr.ReadLineAsync();

                        var asplit = line.Split(',');

                        // Each line holds two fields, the regroup code and a flag. A flag of 1
                        // means opposable, any other integer means not, and a non-integer flag
                        // drops the line.
                        if (asplit.Length == 2)
                        {
                            var regr = new RegroupementOpposable();
                            regr.CodeRegroupement = asplit[0];

                            if (int.TryParse(asplit[1], out int opposable))
                            {
                                regr.Opposable = opposable == 1;
                                lst.Add(regr);
                            }
                        }
                    }
                    while (!sr.EndOfStream);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Erreur sur la lecture de la table de regroupement", ex);
                lst = null;
            }

            return lst;
        }

        /// <summary>
        /// Lecture de la table code ccam regroupement
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private async Task<IEnumerable<CodeCcamRegroupement>> ReadTableCodeCcamRegroupement(string fileName)
        {
            if (!File.Exists(fileName))
            {
                _logger.Error("La table des code ccam regroupement non trouvé: " + fileName);
                return null;
            }

            var lst = new List<CodeCcamRegroupement>();

            try
            {
                using (var fs = File.OpenRead(fileName))
                using (var sr = new StreamReader(fs, Encoding.Default))
                {
                    string line;

                    do
                    {
                        line = await sr.ReadLineAsync();

                        var asplit = line.Split(',');

                        if (asplit.Length == 2)
                        {
                            var code = new CodeCcamRegroupement();
                            code.CodeCcam = asplit[0];
                            code.CodeRegroupement = asplit[1];

                            // Only seven-character CCAM codes are kept; lines with other lengths
                            // or another field count are skipped.
                            if (code.CodeCcam.Length == 7)
                                lst.Add(code);
                        }
                    }
                    while (!sr.EndOfStream);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Erreur sur la lecture de la table des code ccam regroupement", ex);
                lst = null;
            }

            return lst;
        }

        /// <summary>
        /// Lecture de la table des organimes
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private async Task<IEnumerable<OrganismeAMO>> ReadTableOrganismeAsync(string fileName)
        {
            if (!File.Exists(fileName))
            {
                _logger.Error("La table des organismes est non trouvée : " + fileName);
                return null;
            }

            var lst = new List<OrganismeAMO>();

            try
            {
                using (var fs = File.OpenRead(fileName))
                using (var sr = new StreamReader(fs, Encoding.Default))
                {
                    do
                    {
                        var regr = new OrganismeAMO();
                        // Each raw line is handed to OrganismeAMO through LineDatas, and the
                        // record is kept only when its CodeRegime then comes out above zero.
                        regr.LineDatas = await sr.ReadLineAsync();
                        if (regr.CodeRegime > 0)
                            lst.Add(regr);
                    }
                    while (!sr.EndOfStream);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Erreur sur la lecture de la table des organismes", ex);
                lst = null;
            }

            return lst;
        }

        #endregion
    }
}
