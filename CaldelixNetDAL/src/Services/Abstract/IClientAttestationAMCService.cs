/*
 * AttestationAMCV3 service that adds removal of a record by its id.
 */
using CaldelixNetDAL;

using PeltaTro.EntitiesV3;

namespace CaldelixNetDAL.Services.Abstract
{
    public interface IClientAttestationAMCService : ICaldelixGenericService<AttestationAMCV3>
    {
        bool RemoveById(uint id);
    } 
}
