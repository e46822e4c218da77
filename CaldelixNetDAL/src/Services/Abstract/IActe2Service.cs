/*
 * ActeParam2V3 service that adds an async lookup of a cabinet's entries matching a set of Cyvelix
 * codes.
 */
using PeltaTro.EntitiesV3;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CaldelixNetDAL.Services.Abstract
{
    public interface IActe2Service :
        ICaldelixGenericService<ActeParam2V3>
    {
        Task<List<ActeParam2V3>> GetActesParam2ByCyvelixCodesAsync(ushort cabinet, IEnumerable<string> listeCodeActesCyvelix);
    }
}
