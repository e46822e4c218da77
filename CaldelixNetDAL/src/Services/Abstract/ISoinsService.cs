/*
 * Care contract that lists a patient's SoinV3 entries, or a practitioner's entries from a start
 * date to an optional end date.
 */
using CaldelixNetDAL;

using System;
using System.Collections.Generic;
using PeltaTro.EntitiesV3;

namespace CaldelixNetDAL.Services.Abstract
{
    public interface ISoinsService
    {
        List<SoinV3> GetPatientSoins(uint idPatient);

        List<SoinV3> GetSoins(uint practitionerPosition, DateTime from, DateTime? to = null);
    }
}
