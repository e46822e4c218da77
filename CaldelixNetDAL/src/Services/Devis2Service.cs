using CaldelixNetDAL.Services.Abstract;
using static CaldelixNetLib.Interop.InteropBtrieve;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using System;

namespace CaldelixNetDAL.Services
{
    /// <summary>
    /// Service pour la manipulation de la table Devis2.dat
    /// </summary>
    public class Devis2Service : CaldelixGenericService<Devis2V3>, IDevis2Service
    {
        /// <summary>
        /// Type de la structure btrieve (spécifique à Devis2Service)
        /// </summary>
        public override Type BtrieveStructType { get { return typeof(caldelixDevis2); } }
        /// <summary>
        /// Nom du fichier concerné par le service (spécifique à Devis2Service)
        /// </summary>
        public override string BtrieveFileName { get { return "devis2.dat"; } }

        /// <summary>
        /// Initialise le service
        /// </summary>
        /// <param name="caldelixService">Application de service</param>
        /// <param name="logger">Gestionnaire de logs</param>
        public Devis2Service(IBtrieveService caldelixService, ILogManager logger) : base(caldelixService, logger)
        {
        }

        /// <summary>
        /// Ajout ou mise à jour d'un devis
        /// </summary>
        /// <param name="item">Le devis à ajouter où mettre à jour</param>
        /// <returns></returns>
        public bool AddorUpdate(Devis2V3 item)
        {
            // Every part of the line key must be set; zero numbers or a minimum date are refused
            // and logged instead of thrown. Line number 0 is allowed.
            if (item == null || item.NumeroCabinet == 0 || item.NumeroClient == default(uint) || item.NumeroDevis == 0 || item.NumeroProposition == 0 || item.DateDevis == DateTime.MinValue || item.NumeroLigne < 0)
            {
                _logger.Error($"Devis2Service.AddorUpdate: Un paramètre de la clé (NumeroCabinet, NumeroClient, NumeroDevis, NumeroProposition, DateDevis, NumeroLigne) n'est pas ou mal renseigné.");
                return false;
            }

            // The full key decides between insert and update, so changing a key field adds a new
            // line and leaves the old one.
            if (this.GetSingle(item.NumeroCabinet, item.NumeroClient, item.NumeroDevis, item.NumeroProposition, item.DateDevis, item.NumeroLigne) == null)
            {
                return this.Add(item);
            }
            else
            {
                return this.Update(item);
            }
        }
    }
}
