/*
 * Generic AgendaObs service that redeclares Add, Update and Remove taking only the item.
 */
using CaldelixNetDAL;

using PeltaTro.EntitiesV3;

namespace CaldelixNetDAL.Services.Abstract
{
    public interface IAgendaObsService : ICaldelixGenericService<AgendaObs>
    {
        bool Add(AgendaObs item);

        bool Update(AgendaObs item);

        bool Remove(AgendaObs item);
    }
}
