/*
 * Declares drug data access: the generic DrugV3 operations plus a lookup by numeric id.
 */
using PeltaTro.EntitiesV3;

namespace CaldelixNetDAL.Services.Abstract
{
    public interface IDrugService : ICaldelixGenericService<DrugV3>
    {
        DrugV3 GetDrugV3ById(uint drugId);
    }
}
