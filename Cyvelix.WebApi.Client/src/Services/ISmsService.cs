/*
 * Declares the asynchronous SMS contract: account and remind configuration per practitioner, SMS
 * lookup by id, ids or period, insert and destroy, reminders keyed by appointment, models and
 * recipients. Reminder calls share the same key of practitioner position, appointment date,
 * fauteuilIndex and PersonBaseModel.
 */
using PeltaTro.Sms;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CalbeVo;
using Cyvelix.WebApi.Client.Services;
using PeltaTro.CaldelixNetModel.ComposedModel;
using PeltaTro;

namespace Cyvelix.WebApi.Client.Services
{
    public interface ISmsService
    {
        Task<Account> GetAccountAsync(int practitionerPosition);
        Task<RemindConfiguration> GetRemindConfigurationAsync(int practitionerPosition);
        Task<SmsBody> GetSmsByIdAsync(int smsId);
        /// <summary>
        /// Takes any number of ids through params.
        /// </summary>
        Task<List<SmsBody>> GetSmsByIdsAsync(params int[] ids);
        Task<SmsBody> GetSmsAnswerByIdAsync(int smsAnswerId);
        /// <summary>
        /// The filters are nullable or arrays, dateFiltersOnEvents is a nullable flag, and paging
        /// defaults to page 0 with 20 items.
        /// </summary>
        Task<List<SmsBody>> GetSmsByPeriodAsync(int practitionerPosition, 
            DateTime? from,
            DateTime? to,
            bool? dateFiltersOnEvents,
            EMessageStatus[] status, 
            ESmsType[] type,
            int pageIndex = 0,
            int pageSize = 20);

        Task<SmsBody> InsertAsync(SmsBody sms);
        Task DestroyAsync(int smsId);

        Task<List<SmsOrigin>> GetRemindersAsync(int practitionerPosition, DateTime appointmentDate, int fauteuilIndex, PersonBaseModel person);
        /// <summary>
        /// Adds duration_minute to the shared reminder key, and author defaults to Author.Cyvelix.
        /// </summary>
        Task<bool> CreateRemindersAsync(int practitionerPosition, DateTime appointmentDate, int fauteuilIndex, int duration_minute, PersonBaseModel person, Author author = Author.Cyvelix);
        /// <summary>
        /// Returns the cancelled reminders as a SmsOrigin list.
        /// </summary>
        Task<List<SmsOrigin>> CancelRemindersAsync(int practitionerPosition, DateTime appointmentDate, int fauteuilIndex, PersonBaseModel person);
        /// <summary>
        /// types defaults to null when no ESmsType filter is given.
        /// </summary>
        Task<List<Model>> GetSmsModelsAsync(int practitionerPosition, ESmsType[] types = null);
        Task AddRecipientsAsync(Recipient[] recipients);
    }
}
