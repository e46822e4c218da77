/*
 * Quote contract that fetches one DevisV3 by cabinet, client and number, lists a patient's quotes,
 * and adds or updates one.
 */
using CaldelixNetDAL;

using PeltaTro.EntitiesV3;
using System.Collections.Generic;

namespace CaldelixNetDAL.Services.Abstract
{
    public interface IDevisService
    {
        DevisV3 GetDevisByNumero(short NumeroCabinet, uint NumeroClient, short NumeroDevis);

        List<DevisV3> GetListeDevisByPatient(short NumeroCabinet, uint NumeroClient);

        bool AddorUpdate(DevisV3 devis);

    }
}
