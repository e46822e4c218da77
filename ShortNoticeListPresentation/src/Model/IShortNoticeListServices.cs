using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CalbeVo.Diagnostic;
using PeltaTro.OblaDor;
using Cyvelix.WebApi.Client.Resources;

namespace ShortNoticeList.Model
{
    // The services of the short-notice list as the view models and the API call them; each is
    // implemented by the class of the same name in this folder.

    /// <summary>
    /// Entries of the short-notice list (api/entries).
    /// </summary>
    public interface IEntryService
    {
        Task<IList<EntryResource>> GetAsync(int praticienIndex);
        Task<EntryResource> GetDefaultEntryAsync(int practitionerPosition, int? patientIndex = null);
        Task<EntryResource> InsertAsync(EntryResource item);
        Task ModifyAsync(EntryResource item);
        Task DestroyAsync(int entryId);
        Task DestroyAsync(EntryResource item);
    }

    /// <summary>
    /// Areas: the freed appointment slots a process is run on (api/areas).
    /// </summary>
    public interface IAreaService
    {
        Task<AreaResource> InsertAsync(AreaResource item);
        Task<AreaResource> GetAsync(int nAreadId);
        Task<AreaResource> GetAreaContextAsync(int nAreadId);
        Task<List<AreaResource>> GetAreaListAsync(int? nPratictionner = null, int? fauteuilId = null, DateTime? from_utc = null, DateTime? to_utc = null,
            int? duration_min = null, int? nPageSize = null, int? nPageIndex = null, bool bWithNavProperties = false);
    }

    /// <summary>
    /// Processes run on areas (api/areaProcesses).
    /// </summary>
    public interface IAreaProcessService
    {
        Task<AreaProcessResource> GetAsync(int areaId);
        Task<IList<AreaProcessResource>> GetListAsync(int? areaId = null, bool withNavProperties = false, EAreaProcessStatus[] processStatus = null, int? pageSize = null, int? pageIndex = null);
        Task<AreaProcessSettingsResource> GetOrCreateSettingsAsync(int areaId);
    }

    /// <summary>
    /// The entries invited by a process (api/processEntries).
    /// </summary>
    public interface IAreaProcessEntriesService
    {
        Task<IList<AreaProcessEntryResource>> GetAsync(int? areaId, EAreaProcessEntryStatus[] processEntryStatus, int? pageSize = null, int? pageIndex = null);
        Task<IList<AreaProcessEntryResource>> UpdateAsync(IList<AreaProcessEntryResource> areaProcessEntries);
    }

    /// <summary>
    /// Patients to call back.
    /// </summary>
    public interface ICallBackPatientService
    {
        Task<CallBackPatientResource> GetCallBackPatientByIdAsync(int callBackPatientId);
        Task<List<CallBackPatientResource>> GetCallBackPatientsAsync(DateTime to, int? practitionerPosition = null, int? areaId = null, DateTime? eventDate_utc = null, bool onlyNotRecalledYet = true, bool bwithDeletedValue = false);
        Task AddCallBackPatientAsync(CallBackPatientResource patient);
        Task UpdateCallBackPatientAsync(CallBackPatientResource patient);
        Task RemoveCallBackPatientAsync(CallBackPatientResource patient);
    }

    /// <summary>
    /// Practitioners and patients of the practice.
    /// </summary>
    public interface ICyvelixEntitiesService
    {
        List<PatientResource> KnownPatients { get; set; }
        List<PractitionerResource> GetPractitioners();
        PractitionerResource GetPractitioner(int position);
        Task<List<PatientResource>> GetPatientsAsync(string firstLetters);
        Task<PatientResource> GetPatientAsync(int patientId);
    }

    /// <summary>
    /// The short-notice settings of a practitioner.
    /// </summary>
    public interface ISettingsService
    {
        Task<SettingsResource> GetSettingsAsync(int practitionerPosition);
    }
}

namespace ShortNoticeList.Model.FilterModels
{
}
