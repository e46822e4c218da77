using PeltaTro.EntitiesV3;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CaldelixNetDAL.Services.Abstract
{
    public interface IActeService
    {
        /// <summary>
        /// Every filter is optional; a null argument means that criterion is not applied.
        /// </summary>
        Task<List<ActeParamV3>> GetActesAsync(ushort? cabinet = null, string family = null, string cyvelixCode = null, List<string> CodesCCAMOrNGAP=null);

        /// <summary>
        /// Returns the built-in default procedures rather than those stored for a cabinet.
        /// </summary>
        Task<List<ActeParamV3>> ReadDefaultActesAsync();

        /// <summary>
        /// Create or update actes
        /// </summary>
        /// <param name="actes"></param>
        /// <returns></returns>
        Task CreateOrUpdateActesAsync(params ActeParamV3[] actes);

        /// <summary>
        /// Remove actes 
        /// </summary>
        /// <param name="actes"></param>
        /// <returns></returns>
        Task<bool> RemoveActes(params ActeParamV3[] actes);

    }
}
