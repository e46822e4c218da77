using PeltaTro.EntitiesV3;

namespace CaldelixNetDAL.Services.Abstract
{
    /// <summary>
    /// Service over the JNFSE records; only the generic read and write members.
    /// </summary>
    public interface IFseService : ICaldelixGenericService<FseV3>
    {
    }
}
