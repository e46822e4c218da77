/*
 * Declares the asynchronous recall contract in four regions. Recall processes are fetched,
 * filtered and updated; recall entries are read and turned into processes, which can be cancelled
 * in bulk. Practitioner, machine and initializer settings are read and written, monthly statistics
 * are read, and contact points are created from a process, then queried, updated or removed.
 * Return types vary between bool, bool?, the model and lists, so each caller must check the type
 * used by its own call.
 */
using PeltaTro.Extensions;
using PeltaTro.OblaDor;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services
{
    public interface IRecallService
    {
        #region recall process
        /// <summary>
        /// Get a process by its Id
        /// </summary>
        Task<RecallProcess> GetProcessByIdAsync(int recallProcessId);
        /// <summary>
        /// Get Matching processes
        /// </summary>
        /// <param name="bindMedia">Includes medias in the response</param>
        /// <param name="recallEntryQuery">When not zero, it gets the processes attached to the provided recall entry id </param>
        /// <returns>Return all matching processes matching provided filters</returns>
        Task<List<RecallProcess>> GetProcessesAsync(int? practitionerPosition = null, DateTime? from = null, DateTime? to = null, ERecallProcessStatus[] statusFilter = null, bool bindMedia = false, string recallEntryQuery = null);
        /// <summary>
        /// Reports success as a bool rather than returning the updated RecallProcess.
        /// </summary>
        Task<bool> UpdateProcessAsync(RecallProcess process);
        #endregion recall process

        #region recall entry

        Task<RecallEntry> GetRecallEntryByIdAsync(int recallEntryId);
        /// <summary>
        /// Several entries can share one externalId, so a list comes back.
        /// </summary>
        Task<IList<RecallEntry>> GetRecallEntriesByExternalIdAsync(int externalId);
        /// <summary>
        /// The parameter is named entries but takes a single RecallEntry, and the call yields the
        /// RecallProcess built from it.
        /// </summary>
        Task<RecallProcess> CreateProcessFromEntryAsync(RecallEntry entries);
        /// <summary>
        /// Accepts any number of process ids through params and returns an int array.
        /// </summary>
        Task<int[]> CancelProcessesAsync(params int[] processIds);
        #endregion recall entry

        #region recall settings (initializer included)
        /// <summary>
        /// Unlike the OrDefault variant, this one has no cabinet-level fallback.
        /// </summary>
        Task<RecallSettings> GetSettingsByPractitionerAsync(int practitionerPosition);
        /// <summary>
        /// Access to the practitioner settings and if not present it returns the Cabinet's settings
        /// </summary>
        Task<RecallSettings> GetSettingsByPractitionerOrDefaultAsync(int practitionerPosition);
        /// <summary>
        /// Returns a RecallSettings value, whereas UpdateMachineSettingsAsync returns only a bool.
        /// </summary>
        Task<RecallSettings> UpdateSettingsAsync(RecallSettings practitionerSettings);

        /// <summary>
        /// One overload takes an explicit machineId Guid; the other takes no argument.
        /// </summary>
        Task<RecallMachineSettings> GetMachineSettingsAsync(Guid machineId);
        Task<RecallMachineSettings> GetMachineSettingsAsync();
        Task<bool> UpdateMachineSettingsAsync(RecallMachineSettings machineSettings);
        Task<RecallInitializerSettings> GetInitializerSettingsByPractitionerAsync(int practitionerPosition);
        /// <summary>
        /// Initializer settings are read per practitioner but written from the query object alone.
        /// </summary>
        Task<bool> SetInitializerSettingsAsync(RecallInitializerSettings query);
        #endregion recall settings

        #region recall statistics
        Task<List<RecallStatisticsByMonth>> GetStatistictsByMonthAsync(int practitionerPosition);
        #endregion recall statistics

        #region recall contact points
        Task<RecallContactPoint> GetRecallContactPointByIdAsync(int recallContactPointId);
        /// <summary>
        /// Every filter is optional, including an array of EMediaStatus values and a send date
        /// range.
        /// </summary>
        Task<List<RecallContactPoint>> GetRecallContactPointsAsync(int? practitionerPosition = null, DateTime? sendFrom = null, DateTime? sendTo = null, EMediaStatus[] mediaStatus = null);
        /// <summary>
        /// This overload selects contact points by an array of ids instead of filters.
        /// </summary>
        Task<List<RecallContactPoint>> GetRecallContactPointsAsync(int[] ids);
        /// <summary>
        /// Contact points are created from a whole RecallProcess, and the call returns the created
        /// list.
        /// </summary>
        Task<IList<RecallContactPoint>> CreateContactPointsAsync(RecallProcess recallProcess);
        Task<bool> UpdateContactPointAsync(RecallContactPoint contactPoint);
        /// <summary>
        /// Returns bool?, unlike UpdateContactPointAsync, so null is a third possible outcome.
        /// </summary>
        Task<bool?> RemoveContactPointAsync(RecallContactPoint contactPoint);
        #endregion recall contact points

    }
}
