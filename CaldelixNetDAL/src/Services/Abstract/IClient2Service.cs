/*
 * Client2V3 service that can remove a record by id and page raw interop records, starting at a
 * given id.
 */
using CaldelixNetDAL;
using CaldelixNetLib.Interop;
using PeltaTro.EntitiesV3;
using System.Collections.Generic;

namespace CaldelixNetDAL.Services.Abstract
{
    public interface IClient2Service : ICaldelixGenericService<Client2V3>
    {
        bool RemoveById(uint id);

        List<InteropBtrieve.caldelixClients2Data> GetAllNativFromIdsInInterval(int startFromId, int pageSize);


    }
}
