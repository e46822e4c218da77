/*
 * Client3V3 service with removal by id and paged listing, optionally filtered by name or first
 * name. Pages default to 100 records starting from id 0.
 */
using CaldelixNetDAL;

using PeltaTro.EntitiesV3;
using System.Collections.Generic;

namespace CaldelixNetDAL.Services.Abstract
{
    public interface IClient3Service : ICaldelixGenericService<Client3V3>
    {
        bool RemoveById(uint id);

        List<Client3V3> GetAllByNameOrFirstName(string nameOrFirstName, int startPatientId = 0, int pageSize = 100);

        List<Client3V3> GetAll(int startPatientId = 0, int pageSize = 100);

    }
}
