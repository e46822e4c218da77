/*
 * Uses the same MedicamentIntoleranceQMV3 entity as IIntoleranceQMService and also adds
 * add-or-update.
 */
using CaldelixNetDAL;

using PeltaTro.EntitiesV3;

namespace CaldelixNetDAL.Services.Abstract
{
    public interface IMedicamentQMService : ICaldelixGenericService<MedicamentIntoleranceQMV3>
    {
        bool AddorUpdate(MedicamentIntoleranceQMV3 item);
    }
}
