/*
 * SoinObsV3 service that adds one combined add-or-update call.
 */
using CaldelixNetDAL;

using PeltaTro.EntitiesV3;

namespace CaldelixNetDAL.Services.Abstract
{
    public interface ISoinObsService : ICaldelixGenericService<SoinObsV3>
    {
        bool AddorUpdate(SoinObsV3 item);
    }
}
