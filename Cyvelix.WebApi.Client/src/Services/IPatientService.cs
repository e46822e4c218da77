using CalbeVo;
using PeltaTro;
using PeltaTro.EntitiesV3;
using PeltaTro.Sms;
using Cyvelix.WebApi.Client.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services
{
    public interface IPatientService
    {
        /// <summary>
        /// Filters by the first letters of the name; pages are zero-based, 200 patients each by
        /// default.
        /// </summary>
        Task<List<PatientV3>> GetAllAsync(string firstLetters, int pageIndex = 0, int pageSize = 200);
        Task<PatientV3> GetAsync(int patientId);
        /// <summary>
        /// The practitioner and date bounds are optional filters.
        /// </summary>
        Task<List<Rdv>> GetAppointementsAsync(int patientId, int? practitionerPosition = null, DateTime? from = null, DateTime? to = null);
        Task<ClientCarteAdri> GetClientCarteAsync(int patientId);
        /// <summary>
        /// Returns a fuller patient record than GetAsync.
        /// </summary>
        Task<PatientV3> GetFullAsync(int patientId);
        /// <summary>
        /// Forge a request that asks for GET CyvelixAgenda/patients?ids={YOUR IDs COMMA SEPARATED}&indexInTheList={YOUR START INDEX}&WithSoin={TRUE,FALSE}&GetAppointMent={TRUE,FALSE}
        /// It returns in count of page size (IF NOT ZERO) the list of patients you asked regarding patient ids pushed
        /// </summary>
        /// <param name="patientsId">Don't forget patient ids (Max 1000)</param>
        /// <param name="indexInList">Useful, if you want to have the second [or third] based-page-list with soins and appointements</param>
        /// <param name="pageSize">Determine the size of the items to fetch and return </param>
        /// <param name="withSoin">Inform that you want to have the soins attached to the patient</param>
        /// <param name="withApp">Inform that you want to have the appointements attached to the patient</param>
        /// <returns>List (count can be zero, or less than pageSize) </returns>
        Task<List<PatientV3>> GetPatientsAsync(List<uint> patientsId, int indexInList = 0, int pageSize = 0, bool withSoin = false, bool withApp = false);
        /// <summary>
        /// The nullable result leaves a third outcome besides success and failure.
        /// </summary>
        Task<bool?> Update(int id, string numTelSms, string email, string adresse1, string adresse2, string cp, string ville);
        Task<PatientV3> Insert(string title, string firstname, string lastname, string numTelSms, string email, string adresse1, string adresse2, string cp, string ville);
        /// <summary>
        /// Takes no arguments and returns a single patient.
        /// </summary>
        Task<PatientV3> GetFirstAsync();
        Task<string[]> GetMutuelleFilesAsync(int patientId);
        Task<List<ActivPatient>> GetActivPatientsAsync(int pageIndex = 0, int pageSize = 200);
        /// <summary>
        /// Activation runs as a process; the returned Guid is the key for
        /// GetPatientActivationProgressionAsync.
        /// </summary>
        Task<Guid> ActivPatientsAsync(params ActivPatient[] patients);
        /// <summary>
        /// Poll with the Guid from ActivPatientsAsync to follow activation.
        /// </summary>
        Task<ActivPatientProgression> GetPatientActivationProgressionAsync(Guid activationProcessId);
    }
}
