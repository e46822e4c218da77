using CaldelixNetLib.Btrieve;
using PeltaTro.CaldelixNetModel.EntitiesV3.Acte;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CaldelixNetDAL.Services.Abstract
{
    /// <summary>
    /// Access to per-practice procedure notes. Codes are padded to six characters internally, so
    /// callers may pass shorter codes.
    /// </summary>
    public interface IObservationActeService
    {
        /// <summary>
        /// Obtenir une observation d'Acte
        /// </summary>
        /// <param name="cabinet"></param>
        /// <param name="code"></param>
        /// <returns>Observation</returns>
        ObservationActeV3 GetObservationActe(short cabinet, string code);
        /// <summary>
        /// Obtenir une observation d'Acte sur le disque btrieve
        /// </summary>
        /// <param name="fileCaldelix"></param>
        /// <param name="cabinet"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        ObservationActeV3 GetObservationActe(ICaldelixFileBase fileCaldelix, short cabinet, string code);


        /// <summary>
        /// sur le cabinet dont on passe l'id,on recupere toutes les observations dans obsActs
        /// </summary>
        /// <param name="cabinet"></param>
        /// <returns></returns>
        Task<List<ObservationActeV3>> GetObservationsByCabinetAsync(ICaldelixFileBase fileCaldelix, short cabinet);

        /// <summary>
        /// sur le cabinet dont on passe l'id,on recupere toutes les observations dans obsActs
        /// </summary>
        /// <param name="cabinet"></param>
        /// <returns></returns>
        Task<List<ObservationActeV3>> GetObservationsByCabinetAsync(short cabinet);

        /// <summary>
        /// Permet d'ajouter les observations d'acte si non existante sinon les mettre à jour
        /// Cependant en aucun cas, cette methode ne peut pas supprimer ou nettoyer toutes les observations
        /// </summary>
        /// <param name="observations"></param>
        /// <returns></returns>
        bool CreateOrUpdateObservations(ICaldelixFileBase fileCaldelix, params ObservationActeV3[] observations);

        /// <summary>
        /// Permet d'ajouter les observations d'acte si non existante sinon les mettre à jour
        /// Cependant en aucun cas, cette methode ne peut pas supprimer ou nettoyer toutes les observations
        /// </summary>
        /// <param name="observations"></param>
        /// <returns></returns>
        bool CreateOrUpdateObservations(params ObservationActeV3[] observations);

        /// <summary>
        /// Permet d'ajouter une observation d'acte si non existante sinon la mettre à jour
        /// Cependant en aucun cas, cette methode ne peut pas supprimer ou nettoyer toutes les observations
        /// </summary>
        /// <param name="observation"></param>
        /// <returns></returns>
        int CreateOrUpdateObservation(ObservationActeV3 observation);
        /// <summary>
        /// Returns 1 when updated, 0 when added and a negative code on failure. The overloads
        /// without a file open and close it themselves.
        /// </summary>
        int CreateOrUpdateObservation(ICaldelixFileBase fileCaldelix, ObservationActeV3 observation);
        /// <summary>
        ///  Permet de supprimer les observations passées en parametre, 
        ///  Cependant en aucun cas, cette methode ne peut pas supprimer ou nettoyer toutes les observations
        /// </summary>
        /// <param name="observations"></param>
        Task<bool> RemoveObservations(ICaldelixFileBase fileCaldelix, params ObservationActeV3[] observations);
        /// <summary>
        ///  Permet de supprimer les observations passées en parametre, 
        ///  Cependant en aucun cas, cette methode ne peut pas supprimer ou nettoyer toutes les observations
        /// </summary>
        /// <param name="observations"></param>
        Task<bool> RemoveObservationsAsync(params ObservationActeV3[] observations);

    }
}
