using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldelixNetLib;
using PeltaTro.EntitiesV3;

namespace CaldelixNetDAL.Services.Abstract
{
    public interface IAgendaService
    {
        /// <summary>
        /// Ajoute un rdv à l'agenda
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        bool Add(Rdv item);

        /// <summary>
        /// Met à jour un rdv
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        bool Update(Rdv item);

        /// <summary>
        /// Retire un rdv
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        bool Remove(Rdv item);


        /// <summary>
        /// Charger tout l'agenda
        /// </summary>
        /// <param name="startingFrom"></param>
        /// <param name="endingAt"></param>
        /// <returns></returns>
        Task<List<Rdv>> LoadFullAgendaAsync(DateTime? startingFrom = null, DateTime? endingAt = null);
        List<Rdv> LoadFullAgenda(DateTime? startingFrom = null, DateTime? endingAt = null);

        /// <summary>
        /// Charger le cabinet de l'agenda
        /// </summary>
        /// <param name="cabinet"></param>
        /// <param name="startingFrom"></param>
        /// <param name="endingAt"></param>
        /// <returns></returns>
        Task<List<Rdv>> LoadCabinetAgendaAsync(int cabinet, DateTime? startingFrom = null, DateTime? endingAt = null);

        /// <summary>
        /// Synchronous counterpart of LoadCabinetAgendaAsync with the same optional period.
        /// </summary>
        List<Rdv> LoadCabinetAgenda(int cabinet, DateTime? startingFrom = null, DateTime? endingAt = null);

        /// <summary>
        /// Récupère les rendez-vous d'un patient
        /// </summary>
        /// <param name="idPatient">Identifant patient à recherché</param>
        /// <param name="cabinet">cabinet à rechercher si non présent tous les rendez-vous seront envoyé</param>
        /// <param name="startingFrom">Date début de recherche</param>
        /// <param name="endingAt">Date de fin de recherche</param>
        /// <returns></returns>
        List<Rdv> GetRdvPatient(uint idPatient, int? cabinet = null, DateTime? startingFrom = null, DateTime? endingAt = null);

        /// <summary>
        /// Récupère les rendez-vous d'un patient
        /// </summary>
        /// <param name="idPatient">Identifant patient à recherché</param>
        /// <param name="cabinet">cabinet à rechercher si non présent tous les rendez-vous seront envoyé</param>
        /// <param name="startingFrom">Date début de recherche</param>
        /// <param name="endingAt">Date de fin de recherche</param>
        /// <returns></returns>
        Task<List<Rdv>> GetRdvPatientAsync(uint idPatient, int? cabinet = null, DateTime? startingFrom = null, DateTime? endingAt = null);
    }
}
