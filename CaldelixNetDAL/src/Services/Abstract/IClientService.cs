/*
 * Client record contract built on the generic ClientV3 service. It adds ordered navigation (first,
 * last, next and previous), lookups by id, name search and paging.
 */
using System.Collections.Generic;
using CaldelixNetDAL;
using CaldelixNetLib.Btrieve;
using CaldelixNetLib.Interop;
using PeltaTro.EntitiesV3;

namespace CaldelixNetDAL.Services.Abstract
{
    public interface IClientService : ICaldelixGenericService<ClientV3>
    {
        /// <summary>
        /// Gets all list of clients
        /// </summary>
        IEnumerable<ClientV3> GetAllRecords(int pageIndex = 0, int pageSize = 200);

        ClientV3 GetFirstClient();

        ClientV3 GetLastClient();

        ClientV3 GetNextClient(ClientV3 client);

        ClientV3 GetPrevClient(ClientV3 client);

        IEnumerable<ClientV3> GetAllByIds(params uint[] ids);

        List<ClientV3> GetAllFromIdsInInterval(uint fromId, uint toId);

        /// <summary>
        /// Returns raw interop records rather than ClientV3, starting from an id and limited to
        /// pageSize entries.
        /// </summary>
        List<InteropBtrieve.caldelixClientsData> GetAllNativFromIdsInInterval(int startFromId, int pageSize);

        List<ClientV3> GetSearchPatientsFromName(string name);

        uint GetLastClientId();

        /// <summary>
        /// Remove a Client by a id reference
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        bool RemoveById(uint id);

        /// <summary>
        /// For each id in patientIds, the function receives a raw client record and returns the
        /// record to keep.
        /// </summary>
        void Update(List<uint> patientIds, System.Func<InteropBtrieve.caldelixClientsData, InteropBtrieve.caldelixClientsData> beforeAfterTransform);
    }
}
