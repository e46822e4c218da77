/*
 * Declares asynchronous reads of SoinV3 lists by id, and by id narrowed to one dent value.
 */
using CalbeVo;
using PeltaTro.EntitiesV3;
using Cyvelix.WebApi.Client.Resources;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services
{
    public interface ISoinService
    {
        Task<List<SoinV3>> GetAllAsync(int id);
        Task<List<SoinV3>> GetSoinsDentAsync(int id, int dent);
    }

}
