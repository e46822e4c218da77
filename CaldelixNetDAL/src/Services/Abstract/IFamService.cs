using PeltaTro.EntitiesV3;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CaldelixNetDAL.Services.Abstract
{
    public interface IFamService
    {
        /// <summary>
        /// A null familyId returns every family of the cabinet.
        /// </summary>
        Task<List<ActeFamilleV3>> getFamillesActesAsync(byte cabinet, byte? familyId = null);

        /// <summary>
        /// Default families, not those stored for a cabinet.
        /// </summary>
        Task<List<ActeFamilleV3>> ReadDefaultFamillesAsync();

        /// <summary>
        /// Create or update families
        /// </summary>
        /// <param name="families"></param>
        /// <returns></returns>
        Task CreateOrUpdateFamiliesAsync(params ActeFamilleV3[] families);

        /// <summary>
        /// Remove familles
        /// </summary>
        /// <param name="familles"></param>
        /// <returns></returns>
        Task<bool> RemoveFamilles(params ActeFamilleV3[] familles);

    }
}
