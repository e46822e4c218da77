/*
 * Devis1V3 service that lists quote lines by cabinet, client and quote number, or all of a
 * patient's lines, and adds or updates one line.
 */
using PeltaTro.EntitiesV3;
using System.Collections.Generic;

namespace CaldelixNetDAL.Services.Abstract
{
    public interface IDevis1Service : ICaldelixGenericService<Devis1V3>
    {
        List<Devis1V3> GetAllLinesDevisByNumero(short NumeroCabinet, uint NumeroClient, short NumeroDevis);

        List<Devis1V3> GetAllLinesDevisByPatient(short NumeroCabinet, uint NumeroClient);

        bool AddorUpdate(Devis1V3 item);
    }
}
