using CaldelixNetDAL.Services;
using CaldelixNetLib.Interop;
using PeltaTro.EntitiesV3;
using System;
using CalbeVo.Diagnostic;
using CaldelixNetDAL.Services.Abstract;
using System.Runtime.InteropServices;

namespace CaldelixNetDAL.Services
{
    /// <summary>
    /// Care observations in obssoins.dat, stored with a variable-length text zone.
    /// </summary>
    public class SoinObsService : CaldelixGenericVariableService<SoinObsV3>, ISoinObsService
    {
        /// <summary>
        /// Type de la structure btrieve represente l entite
        /// </summary>
        public override Type BtrieveStructType
        {
            get { return (typeof(InteropBtrieve.caldelixSoinObs)); }
        }

        public override string BtrieveFileName
        {
            get { return ("obssoins.dat"); }
        }

        public SoinObsService(IBtrieveService caldelixService, ILogManager logger) : base(caldelixService, logger) { }

        #region SoinObs
        /// <summary>
        /// Ajoute les données dans le fichier ou met a jour ces données si le soin existe déjà.
        /// </summary>
        /// <param name="item">Entitée SoinObsV3</param>
        /// <returns></returns>
        public bool AddorUpdate(SoinObsV3 item)
        {
            // Verification de la cle
            if (item == null || item.NumeroCabinet == 0 || item.NumeroClient == 0 || item.NumeroSoin == 0 || item.DateDuSoin == DateTime.MinValue)
            {
                // Every key part must be set; zero or DateTime.MinValue in any of them rejects the
                // item.
                _logger.Error("SoinObsService.AddorUpdate: Un paramètre est manquant de la clé (item, NumeroCabinet, NumeroClient, NumeroSoin, DateDuSoin) n'est pas ou mal renseigné.");
                return (false);
            }

            if (item.Longueur == 0) // Pas d'observation, on supprime
            {
                base.Remove(item);
                return (true);
            }

            // Only Longueur bytes of the observation buffer are written. For example, a 1100-byte
            // struct with a 1000-byte buffer and 40 used bytes gives a 140-byte record.
            int zoneVariableSizeStructure = Marshal.SizeOf<InteropBtrieve.caldelixSoinObs>() - item.Observation.Length + item.Longueur; //length

            // Whether a record with this date and care number exists decides between Add and
            // Update.
            if (GetSingle(item.DateDuSoin, item.NumeroSoin) == null)
                return (Add(item, zoneVariableSizeStructure));
            else
                return (Update(item, zoneVariableSizeStructure));
        }
        #endregion 
    }
}
