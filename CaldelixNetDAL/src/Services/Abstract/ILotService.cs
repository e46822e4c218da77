using PeltaTro.EntitiesV3;

namespace CaldelixNetDAL.Services.Abstract
{
    /// <summary>
    /// Service over the JNLOT records; only the generic read and write members.
    /// </summary>
    public interface ILotService : ICaldelixGenericService<LotV3>
    {
    }
}
