/*
 * Client4V3 service that adds removal of a record by its id.
 */
using CaldelixNetDAL;

using CaldelixNetLib.Btrieve;
using PeltaTro.EntitiesV3;

namespace CaldelixNetDAL.Services.Abstract
{
    public interface IClient4Service : ICaldelixGenericService<Client4V3>
    {
        bool RemoveById(uint id);
    }
}
