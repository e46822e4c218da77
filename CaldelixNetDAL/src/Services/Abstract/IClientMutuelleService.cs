using PeltaTro.EntitiesV3;

namespace CaldelixNetDAL.Services.Abstract
{
    /// <summary>
    /// Service over the Cliemut.dat records; only the generic read and write members.
    /// </summary>
    public interface IClientMutuelleService : ICaldelixGenericService<ClientMutuelleV3>
    {
    }
}
