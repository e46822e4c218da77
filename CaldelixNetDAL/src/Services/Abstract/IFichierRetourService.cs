using PeltaTro.EntitiesV3;

namespace CaldelixNetDAL.Services.Abstract
{
    /// <summary>
    /// Service over the JNRET records; only the generic read and write members.
    /// </summary>
    public interface IFichierRetourService : ICaldelixGenericService<FichierSesamV3>
    {
    }
}
