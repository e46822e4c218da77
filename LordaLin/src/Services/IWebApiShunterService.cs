/*
 * Contract for looking up patients through the web API.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PeltaTro.EntitiesV3;
using Cyvelix.WebApi.Client.Resources;

namespace LordaLin.Services
{
    /// <summary>
    /// Contrat de service
    /// </summary>
    public interface IWebApiShunterService
    {
        /// <summary>
        /// Offers an availability check, searches by name or first name (asynchronous, or
        /// synchronous and capped at 50 records by default), and fetches by unique id.
        /// </summary>
        bool IsAvailable();

        Task<List<PatientResource>> GetAllAsync(string nameOrFirstName = null);

        List<PatientResource> GetPatientsByNameOrFirstName(string nameOrFirstName = null, int nbOfRecords = 50);

        PatientV3 GetPatientByUniqueId(int id);

        ClientCarteAdri GetClientCarteAdriByUniqueId(int id);
    }
}
