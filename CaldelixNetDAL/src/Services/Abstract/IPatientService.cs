/*
 * Patient-level contract that loads PatientV3 records by id, by first or last position, or by
 * neighbour. It also lists them in pages, updates them and manages SMS activation. The withSoin
 * and withRdv flags ask for care and appointment data to be loaded with each patient.
 */
using System.Collections.Generic;
using PeltaTro.EntitiesV3;
using PeltaTro.Sms;

namespace CaldelixNetDAL.Services.Abstract
{
    public interface IPatientService
    {
        /// <summary>
        /// Load patient
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="withSoin"></param>
        /// <param name="withRdv"></param>
        /// <returns></returns>
        List<PatientV3> GetPatientsByIds(List<uint> ids, bool withSoin = false, bool withRdv = false);

        PatientV3 GetPatientById(uint idPatient, bool withSoin = false, bool withRdv = false);

        PatientV3 GetFirstPatient(bool withSoin = false, bool withRdv = false);

        PatientV3 GetLastPatient(bool withSoin = false, bool withRdv = false);
        
        /// <summary>
        /// Next and previous lookups exist for both a loaded PatientV3 and a bare id, so a caller
        /// need not load a patient just to move on.
        /// </summary>
        PatientV3 GetNextPatient(PatientV3 patient, bool withSoin = false, bool withRdv = false);

        PatientV3 GetNextPatient(uint idPatient, bool withSoin = false, bool withRdv = false);

        PatientV3 GetPrevPatient(PatientV3 patient, bool withSoin = false, bool withRdv = false);

        PatientV3 GetPrevPatient(uint idPatient, bool withSoin = false, bool withRdv = false);
        
        List<ClientV3> GetSearchPatientFromName(string name);

        IEnumerable<PatientV3> GetAllPatients(string nameOrFirstName, int patientId = 0, int pageSize = 100);

        IEnumerable<PatientV3> GetAllPatients(int startFromPatientId = 0, int pageSize = 100);

        /// <summary>
        /// Update the memorized patient
        /// </summary>
        /// <param name="patient"></param>
        /// <returns></returns>
        bool UpdatePatient(PatientV3 patient);

        /// <summary>
        /// Paged from a starting patient id, with 1000 per page by default, unlike the 100 used by
        /// GetAllPatients.
        /// </summary>
        List<ActivPatient> GetActivSmsPatients(int startFromPatientId = 0, int pageSize = 1000);

        void ActivateSmsOnPatients(List<ActivPatient> patientsToActivateSms);
    }
}
