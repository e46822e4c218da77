/*
 * Soin1V3 service that lists a patient's entries, and entries within a date range for a cabinet.
 */
using CaldelixNetDAL;
using CaldelixNetLib.Btrieve;
using CaldelixNetLib.Converter;
using CaldelixNetLib.Interop;
using PeltaTro.EntitiesV3;
using System;
using System.Collections.Generic;

namespace CaldelixNetDAL.Services.Abstract
{
    public interface ISoin1Service : ICaldelixGenericService<Soin1V3>
    {
        bool Add(Soin1V3 item);

        bool Remove(Soin1V3 item);

        bool Update(Soin1V3 item);

        List<Soin1V3> GetAllPatientSoin1s(uint idPatient);

        /// <summary>
        /// fin is optional, and cabinet defaults to 0.
        /// </summary>
        List<Soin1V3> GetSoins1List(DateTime debut, DateTime? fin = null, uint cabinet = 0);
    }
}
