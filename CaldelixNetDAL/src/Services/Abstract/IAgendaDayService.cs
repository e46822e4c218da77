/*
 * Extends the generic AgendaDayV3 service with day lookup, add, update and remove for a given
 * cabinet. It also adds appointment queries, each offered as a synchronous and a Task-returning
 * pair.
 */
using CaldelixNetDAL;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PeltaTro.EntitiesV3;

namespace CaldelixNetDAL.Services.Abstract
{
    public interface IAgendaDayService : ICaldelixGenericService<AgendaDayV3>
    {
        /// <summary>
        /// The per-day calls take cabinet explicitly, while GetAllRdv and GetAllRdvAsync default it
        /// to 0.
        /// </summary>
        AgendaDayV3 GetAgendaDay(DateTime day, int cabinet);
        bool AddAgendDay(AgendaDayV3 day, int cabinet);
        bool UpdateAgendaDay(AgendaDayV3 day, int cabinet);
        bool RemoveAgendaDay(AgendaDayV3 day, int cabinet);



        Task<List<AgendaRdvV3>> GetAllRdvAsync(int cabinet = 0);

        List<AgendaRdvV3> GetAllRdv(int cabinet = 0);

        /// <summary>
        /// The start and end bounds are optional nullable dates, passed the same way to the
        /// synchronous and async forms.
        /// </summary>
        List<AgendaRdvV3> GetRdvPatientCabinet(uint idPatient, int cabinet, DateTime? startingFrom = null, DateTime? endingAt = null);

        Task<List<AgendaRdvV3>> GetRdvPatientCabinetAsync(uint idPatient, int cabinet, DateTime? startingFrom = null, DateTime? endingAt = null);

        List<AgendaRdvV3> GetRdvCabinetBetweenDate(int cabinet, DateTime? startingFrom = null, DateTime? endingAt = null);

        Task<List<AgendaRdvV3>> GetRdvCabinetBetweenDateAsync(int cabinet, DateTime? startingFrom = null, DateTime? endingAt = null);
    }
}
