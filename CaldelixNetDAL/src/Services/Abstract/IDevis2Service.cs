/*
 * Devis2V3 service that adds one combined add-or-update call.
 */
using PeltaTro.EntitiesV3;

namespace CaldelixNetDAL.Services.Abstract
{
    public interface IDevis2Service : ICaldelixGenericService<Devis2V3>
    {
        bool AddorUpdate(Devis2V3 item);
    }
}
