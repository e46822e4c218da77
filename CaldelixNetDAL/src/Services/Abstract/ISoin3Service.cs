using PeltaTro.EntitiesV3;
using System.Collections.Generic;

namespace CaldelixNetDAL.Services.Abstract
{
    public interface ISoin3Service : ICaldelixGenericService<Soin3V3>
    {
        /// <summary>
        /// Get soin from soins1
        /// </summary>
        /// <param name="soins1"></param>
        /// <returns></returns>
        List<Soin3V3> GetFromListeSoins1(List<Soin1V3> soins1);
    }
}
