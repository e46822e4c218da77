using CaldelixNetDAL.Services.Abstract;
using static CaldelixNetLib.Interop.InteropBtrieve;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using System;
using System.Runtime.InteropServices;

namespace CaldelixNetDAL.Services
{
    /// <summary>
    /// Service pour la manipulation de la table obsdevis.dat
    /// </summary>
    public class DevisObsService : CaldelixGenericVariableService<DevisObsV3>, IDevisObsService
    {
        /// <summary>
        /// Type de la structure btrieve (spécifique à DevisObsService)
        /// </summary>
        public override Type BtrieveStructType { get { return typeof(caldelixDevisObservation); } }
        /// <summary>
        /// Nom du fichier concerné par le service (spécifique à DevisObsService)
        /// </summary>
        public override string BtrieveFileName { get { return "obsdevis.dat"; } }

        /// <summary>
        /// Initialise le service
        /// </summary>
        /// <param name="caldelixService">Application de service</param>
        /// <param name="logger">Gestionnaire de logs</param>
        public DevisObsService(IBtrieveService caldelixService, ILogManager logger) : base(caldelixService, logger)
        {
        }

        /// <summary>
        /// Ajout ou mise à jour d'une observation
        /// </summary>
        /// <param name="item">DevisObsV3 à ajouter ou mettre à jour</param>
        /// <returns></returns>
        public bool AddorUpdate(DevisObsV3 item)
        {
            if (item == null || item.NumeroCabinet == 0 || item.NumeroClient == default(uint) || item.NumeroDevis == 0 || item.NumeroProposition == 0 || item.DateDevis == DateTime.MinValue || item.NumeroLigne < 0)
            {
                _logger.Error($"DevisObsService.AddorUpdate: Un paramètre de la clé (NumeroCabinet, NumeroClient, NumeroDevis, NumeroProposition, DateDevis, NumeroLigne) n'est pas ou mal renseigné.");
                return false;
            }

            // An empty text removes the stored observation instead of saving an empty one, and
            // reports success whatever the removal did.
            if (item.TexteSize == 0)
            {
                ((CaldelixGenericService<DevisObsV3>)this).Remove(item); // on supprime s'il y avait une observation mais l'utilisateur l'a supprimée du texte
                return true;
            }

            // The record is written with only the used part of the text buffer: struct size minus
            // buffer length plus text size, so a 2000-byte struct with a 1000-char buffer and 120
            // chars used gives 1120.
            int btrsize = Marshal.SizeOf<caldelixDevisObservation>() - item.Texte.Length + item.TexteSize;
            if (this.GetSingle(item.NumeroCabinet, item.NumeroClient, item.NumeroDevis, item.NumeroProposition, item.DateDevis, item.NumeroLigne) == null)
            {
                return this.Add(item, btrsize);
            }
            else
            {
                return this.Update(item, btrsize);
            }
        }
    }
}
