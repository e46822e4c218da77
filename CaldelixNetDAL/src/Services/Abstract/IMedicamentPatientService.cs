/*
 * MedicamentPatientV3 service that adds a lookup of every entry for one patient id.
 */
using System.Collections.Generic;

using PeltaTro.EntitiesV3;

namespace CaldelixNetDAL.Services.Abstract
{
    public interface IMedicamentPatientService : ICaldelixGenericService<MedicamentPatientV3>
    {
        List<MedicamentPatientV3> GetMedicamentPatient(uint patientId);
    }
}
