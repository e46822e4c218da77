/*
 * Declares the asynchronous practitioner contract, keyed mostly by practitioner position:
 * practitioner lookup, agenda logs, appointment reads and writes, availability slots, work time,
 * colours and actes, special days, SMS clients, treatment slots and multi-criteria searches. Reads
 * return models or lists, and several writes return bool? rather than bool.
 */
using PeltaTro;
using PeltaTro.CaldelixNetModel.ComposedModel;
using PeltaTro.EntitiesV3;
using PeltaTro.Extensions;
using PeltaTro.CyvelixRdv;
using PeltaTro.Sms;
using PeltaTro.ThirdParty;
using PeltaTro.ThirdParty.Feedji;
using Cyvelix.WebApi.Client.Resources;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services
{
    public interface IPractitionerService
    {
        Task<List<PractitionerResource>> GetAllAsync();
        Task<PractitionerResource> GetAsync(int position);
        Task<List<AgendaLogV3>> GetLogByPractitionerAsync(int position, DateTime dayOfLogs);
        Task<List<AgendaLogV3>> GetLogAllPractitionersAsync(DateTime dayOfLogs);
        /// <summary>
        /// Only from is required; to and practitionerPosition default to null, and kind defaults to
        /// searching by log creation date.
        /// </summary>
        Task<List<AgendaLogV3>> GetLogsInPeriodAsync(DateTime from, DateTime? to = null, int? practitionerPosition = null, EAgendaLogSearchKind kind = EAgendaLogSearchKind.ByLogCreationDate);
        /// <summary>
        /// The result is paged, with pageIndex starting at 0 and pageSize defaulting to 1000, while
        /// to may be null.
        /// </summary>
        Task<List<Rdv>> GetAppointmentsAsync(int practitionerPosition, DateTime from, DateTime? to, int pageIndex = 0, int pageSize = 1000);
        /// <summary>
        /// Availability is asked for one fauteuilIndex over a bounded from-to range.
        /// </summary>
        Task<List<AvailabilitySlot>> GetAvailabilitiesAsync(int practitionerPosition, int fauteuilIndex, DateTime from, DateTime to); 
        /// <summary>
        /// The duration is in minutes; notes and status default to null and colors defaults to 0.
        /// </summary>
        Task<Rdv> CreateAppointementAsync(int practitionerPosition, int fauteuilId, DateTime appointementDate, int duration_min, PersonBaseModel patient, string notes = null, EnumRdvFlags? status = null, ushort colors = 0);
        /// <summary>
        /// An appointment is addressed by its AgendaRdvComposedId and changed through a RdvChanges
        /// value, with refLabelSoins optional.
        /// </summary>
        Task<bool> UpdateAppointmentsAsync(AgendaRdvComposedId appointementId, RdvChanges changes, string refLabelSoins = null);
        Task<bool> RemoveAppointmentAsync(Rdv rdv);
        Task<AgendaWorkTime> GetWorkTimeByPractitionerAsync(int practitionerPosition);
        Task<List<AgendaCouleurActe>> GetColorsAndActesByPractitionerAsync(int practitionerPosition);
        Task<AgendaSpecialDays> GetSpecialDays(int practitionerPosition);
        Task<List<SmsClientV3>> GetSmsClientsAsync(int practitionerPosition, DateTime? from = null, DateTime? to = null);
        Task<AgendaTreatementsSlots> GetAgendaTreatementSlots(int practitionerPosition);
        /// <summary>
        /// Returns bool?, so callers must handle null as well as true and false.
        /// </summary>
        Task<bool?> SetAgendaTreatementSlots(int practitionerPosition, AgendaTreatementsSlots slots);
        /// <summary>
        /// practitionerPosition is nullable here, unlike most other calls in this interface.
        /// </summary>
        Task<List<MultiCriteriaSearch>> GetMultiCriteriaSearches(int? practitionerPosition);
        /// <summary>
        /// The date range is optional, and both bounds default to null.
        /// </summary>
        Task<bool?> InsertMultiCriteriaSearchBasedOnSoinLabel(int practitionerPosition, string label, string searchName, DateTime? dateFrom = null, DateTime? dateTo = null);
    }
}
