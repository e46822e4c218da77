using CalbeVo.Diagnostic;
using PeltaTro.ElviMex.AMCPyx;
using BeldaZo.Manager.Managers.Abstract;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace BeldaZo.Manager
{
    /// <summary>
    /// Gestion du chargement des tables de conventions (PYX.ACQ) et de regroupements (PYX.REG) des
    /// organismes complémentaires, et recherche d'un organisme dans ces tables.
    /// </summary>
    public class AMCPyxManager : IAMCPyxManager
    {
        private const string TABLE_CONVENTION = "PYX.ACQ";

        private const string TABLE_REGROUPEMENT = "PYX.REG";

        /// <summary>
        /// logger
        /// </summary>
        protected readonly ILogManager _logger;

        private List<Convention> _listeTableConvention;

        private List<Regroupement> _listeTableRegroupement;

        public IEnumerable<Convention> ListeTableConvention => _listeTableConvention;

        public IEnumerable<Regroupement> ListeTableRegroupement => _listeTableRegroupement;

        public IEnumerable<IMutuelle> ListeAllTables =>
            (_listeTableConvention ?? new List<Convention>()).Cast<IMutuelle>()
            .Concat(_listeTableRegroupement ?? new List<Regroupement>());

        public AMCPyxManager(ILogManager logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Chargement des tables de conventions et de regroupements
        /// </summary>
        /// <param name="pathTablePyx"></param>
        public async Task InitAsync(string pathTablePyx)
        {
            string msg;

            if (!Directory.Exists(pathTablePyx))
            {
                msg = "Le chemin des fichiers de tables pyxvital n'existe pas: " + pathTablePyx;
                _logger.Error(msg);
                throw new Exception(msg);
            }

            _listeTableConvention = await ReadTableAsync(Path.Combine(pathTablePyx, TABLE_CONVENTION),
                line => new Convention { LineDatas = line });
            _listeTableRegroupement = await ReadTableAsync(Path.Combine(pathTablePyx, TABLE_REGROUPEMENT),
                line => new Regroupement { LineDatas = line });
        }

        /// <summary>
        /// Organismes dont le libellé contient le filtre ou dont le numéro commence par le filtre
        /// </summary>
        public IEnumerable<IMutuelle> FindMutuelle(string filter)
        {
            if (string.IsNullOrWhiteSpace(filter))
            {
                return Enumerable.Empty<IMutuelle>();
            }

            filter = filter.Trim();

            return ListeAllTables.Where(x =>
                (x.LibelleOrganisme != null && x.LibelleOrganisme.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)
                || x.NumeroOrganismeString.StartsWith(filter))
                .ToList();
        }

        public IEnumerable<IMutuelle> FindMutuelleByNumero(string numero)
        {
            return ListeAllTables.Where(x => x.NumeroOrganismeString == numero?.Trim()).ToList();
        }

        public IEnumerable<IMutuelle> FindMutuelleByValue(int numero)
        {
            var prefix = numero.ToString();
            return ListeAllTables.Where(x => x.NumeroOrganisme.ToString().StartsWith(prefix)).ToList();
        }

        /// <summary>
        /// Lecture d'une table: une ligne par organisme; les lignes sans numéro (trop peu de
        /// champs) sont ignorées. Une table absente donne une liste vide.
        /// </summary>
        private async Task<List<T>> ReadTableAsync<T>(string fileName, Func<string, T> create) where T : IMutuelle
        {
            var lst = new List<T>();

            if (!File.Exists(fileName))
            {
                _logger.Error("La table des organismes complémentaires est non trouvée : " + fileName);
                return lst;
            }

            using (var fs = File.OpenRead(fileName))
            using (var sr = new StreamReader(fs, Encoding.Default))
            {
                string line;
                while ((line = await sr.ReadLineAsync()) != null)
                {
                    var item = create(line);
                    if (!string.IsNullOrEmpty(item.NumeroOrganismeString))
                        lst.Add(item);
                }
            }

            return lst;
        }
    }
}
