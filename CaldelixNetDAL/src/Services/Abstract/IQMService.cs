/*
 * QMedicalV3 service that can create a unique index and list one patient's entries.
 */
using PeltaTro.EntitiesV3;
using System.Collections.Generic;

namespace CaldelixNetDAL.Services.Abstract
{
    public interface IQMService : ICaldelixGenericService<QMedicalV3>
    {
        bool CreateIndexUnqiue();

        List<QMedicalV3> GetAllPatientQM(uint idPatient);
    }
}
