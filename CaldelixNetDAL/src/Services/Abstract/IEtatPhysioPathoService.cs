/*
 * EtatPhysioPathoV3 service that adds removal of a record by its id.
 */
using CaldelixNetDAL;

using PeltaTro.EntitiesV3;

namespace CaldelixNetDAL.Services.Abstract
{

    public interface IEtatPhysioPathoService : ICaldelixGenericService<EtatPhysioPathoV3>
    {
        bool RemoveById(uint id);
    }
}
