using PeltaTro.EntitiesV3;

namespace CaldelixNetDAL.Services.Abstract
{
    /// <summary>
    /// Service over the cabdetai.dat records; only the generic read and write members.
    /// </summary>
    public interface ICabinetDetailsService : ICaldelixGenericService<CabinetDetails>
    {
    }
}
