/*
 * Reads and updates per-practitioner progressions and codes. agreementId is optional and defaults
 * to null, and both updates return a bool.
 */
namespace Cyvelix.WebApi.Client.Services
{
    using System;
    using System.Collections.Generic;
	using System.Threading.Tasks;
    using PeltaTro.Agreement;

    public interface IAgreement2018Service
    {
        Task<Agreement2018Progression> GetProgressionByPractitionerAsync(int practitionerPosition, Guid? agreementId = null);
        Task<List<Agreement2018Progression>> GetAllProgressionsAsync(Guid? agreementId = null);
        Task<bool> UpdateProgressionAsync(Agreement2018Progression progression);
        Task<List<Agreement2018Code>> GetCodesByPractitionerAsync(int practitionerPosition);
        Task<bool> UpdateCodesAsync(IEnumerable<Agreement2018Code> codes);

        /// <summary>
        /// Takes a reference date rather than a practitioner, and is the only method here without
        /// the Async suffix.
        /// </summary>
        Task<List<Agreement2018FormerCode>> GetFormerCodes(DateTime AtDate);
    }
}
