/*
 * MultiCriteriaSearch service that removes by id, which here is an int, not a uint.
 */
using CaldelixNetDAL;

using PeltaTro.EntitiesV3;

namespace CaldelixNetDAL.Services.Abstract
{
    public interface IMultiCriteriaSearchService : ICaldelixGenericService<MultiCriteriaSearch>
    {
        bool RemoveById(int id);
    }
}
