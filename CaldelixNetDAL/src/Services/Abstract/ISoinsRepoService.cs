using PeltaTro.EntitiesV3;
using System.Collections.Generic;

namespace CaldelixNetDAL.Services.Abstract
{
    public interface ISoinsRepoService
    {
        /// <summary>
        /// Get soins for a specific patient
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        List<SoinV3> GetPatientSoins(uint id);

        /// <summary>
        /// Update patient soins
        /// </summary>
        /// <param name="soins"></param>
        /// <param name="id"></param>
        void UpdatePatientSoins(List<SoinV3> soins, uint id);
    }
}
