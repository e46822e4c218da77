/*
 * Async contract over ActeParamMultipleV3 records. It lists one cabinet's entries and removes any
 * number of them in one call, returning a boolean result.
 */
using PeltaTro.EntitiesV3;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CaldelixNetDAL.Services.Abstract
{
    public interface IActeMultipleService
    {
        Task<List<ActeParamMultipleV3>> GetActesAsync(ushort cabinet);

        /// <summary>
        /// Remove actes 
        /// </summary>
        /// <param name="actes"></param>
        /// <returns></returns>
        Task<bool> RemoveActesMultiple(params ActeParamMultipleV3[] actes);
    }
}
