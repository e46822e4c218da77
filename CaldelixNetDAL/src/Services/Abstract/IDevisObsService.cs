/*
 * DevisObsV3 service that adds one combined add-or-update call.
 */
using PeltaTro.EntitiesV3;

namespace CaldelixNetDAL.Services.Abstract
{
    public interface IDevisObsService : ICaldelixGenericService<DevisObsV3>
    {
        bool AddorUpdate(DevisObsV3 item);
    }
}
