/*
 * Declares one asynchronous read of a BtrieveState whose result may be null.
 */
using PeltaTro;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services.Cyvelix
{
    public interface IBtrieveService
    {
        Task<BtrieveState?> GetStateAsync();
    }
}
