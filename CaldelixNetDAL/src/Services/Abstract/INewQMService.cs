/*
 * NewQMedicalV3 service that can create its file and list one patient's entries.
 */
using CaldelixNetDAL;

using PeltaTro.EntitiesV3;
using System.Collections.Generic;

namespace CaldelixNetDAL.Services.Abstract
{
    public interface INewQMService : ICaldelixGenericService<NewQMedicalV3>
    {
        bool CreateFileNewQM();

        List<NewQMedicalV3> GetAllPatientNewQM(uint idPatient);
    }
}
