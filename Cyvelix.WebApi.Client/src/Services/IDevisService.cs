/*
 * Declares asynchronous reads of DevisV3 records for one patient under a practitioner position,
 * either the whole list or one record picked by numDevis, each with a twin that returns
 * DevisV3WithExtraInfo instead.
 */
using PeltaTro.EntitiesV3;
using Cyvelix.WebApi.Client.Resources;
using Cyvelix.WebApi.Client.Services.Devis;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services
{
    public interface IDevisService
    {
        Task<List<DevisV3>> GetDevisPatientAsync(int practitionnerPosition, int patientId);
        Task<DevisV3> GetDevisPatientByKeyAsync(int practitionnerPosition, int patientId, int numDevis);
        Task<List<DevisV3WithExtraInfo>> GetDevisPatientWithExtraInfoAsync(int practitionnerPosition, int patientId);
        Task<DevisV3WithExtraInfo> GetDevisPatientByKeyWithExtraInfoAsync(int practitionnerPosition, int patientId, int numDevis);
    }
}
