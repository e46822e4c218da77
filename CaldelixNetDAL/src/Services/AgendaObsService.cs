// ReSharper disable once CheckNamespace

namespace CaldelixNetDAL.Services
{
    using System;

    using CaldelixNetDAL.Services.Abstract;

    using CaldelixNetLib.Btrieve;
    using static CaldelixNetLib.Interop.InteropBtrieve;

    using CalbeVo.Diagnostic;
    using PeltaTro.EntitiesV3;

    /// <summary>
    /// Service de Obs de l'agenda.
    /// Utilise le fichier agendobs.dat.
    /// </summary>
    public class AgendaObsService : CaldelixGenericVariableService<AgendaObs>, IAgendaObsService
    {
        /// <summary>
        /// Type de la structure Btrieve.
        /// </summary>
        public override Type BtrieveStructType => typeof(caldelixAgendaObs);

        /// <summary>
        /// Nom du fichier Btrieve de stockage des données.
        /// Attention pas de numéro de cabinet dans le nom du fichier.
        /// Il faudra donc le contrôler avec le paramètre cabinet (dans les méthodes si besoin).
        /// </summary>
        public override string BtrieveFileName => "agendobs.dat";

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="caldelixService"></param>
        /// <param name="logger"></param>
        public AgendaObsService(IBtrieveService caldelixService, ILogManager logger)
            : base(caldelixService, logger)
        {
        }

        #region Générique

        /// <summary>
        /// Ajout d'une observation.
        /// Ignore le paramètre "cabinet", car c'est un fichier sans index de cabinet.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns> 
        public bool Add(AgendaObs item)
        {
            // Taille à envoyer
            var sz = System.Runtime.InteropServices.Marshal.SizeOf<caldelixAgendaObs>() - item.ObservationArray.Length + item.Longueur;

            // Valorisation du numéro
            if (item.Numero == 0)
            {
                // On lit le dernier élément
                var obs = new AgendaObs();
                // The numbering reads the last record on key 0 and adds one. This assumes key 0
                // orders records by Numero. Two concurrent adds could read the same last number.
                ICaldelixFileBase file = null;
                try
                {
                    // Ouverture du fichier
                    file = this.CreateOpenCaldelixFile(0);

                    // Recherche dernière occurence
                    obs = this.CaldelixOperation(file, CaldelixNetLib.Btrieve.CaldelixOperationEnum.OpGetLast, 0, obs, 0);
                }
                catch (Exception ex)
                {
                    this._logger?.Error("AgendaObsService.Add - Erreur innatendu.", ex);
                    return false;
                }
                finally
                {
                    // Fermeture du fichier
                    file?.Close();
                }

                // Valorisation du numéro
                item.Numero = obs?.Numero + 1 ?? 1;
            }

            // Ajout en cabinet 0 (fichier unique, mais impossible de mettre un cabinet 0 dans le nom du fichier!!!)
            return this.Add(item, sz, 0);
        }

        /// <summary>
        /// Mise à jour d'une observation.
        /// Ignore le paramètre "cabinet", car c'est un fichier sans index de cabinet.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns> 
        public bool Update(AgendaObs item)
        {
            // Taille à envoyer
            var sz = System.Runtime.InteropServices.Marshal.SizeOf<caldelixAgendaObs>() - item.ObservationArray.Length + item.Longueur;

            // Ignore le paramètre cabinet, car c'est un fichier sans index de cabinet
            return this.Update(item, sz, 0, 0);
        }

        /// <summary>
        /// Supprimer une observation.
        /// Ignore le paramètre "cabinet", car c'est un fichier sans index de cabinet.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns> 
        public bool Remove(AgendaObs item) { return base.Remove(item, 0, 0); }

        #endregion
    }
}
