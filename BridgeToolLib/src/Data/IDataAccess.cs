using BridgeToolLib.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BridgeToolLib.Data
{
    /// <summary>
    /// Access to the bridge acts of the cabinet, as DataAccess gives it.
    /// </summary>
    public interface IDataAccess
    {
        string MissingCCAMCodes { get; set; }
        Task<int> RefreshDataAsync();
        Task<List<ActeElementCCAM>> GetDataActesAsync();
        Task<List<ActeElementCCAM>> GetActesFromCodeAsync(string codeCCAM);
    }

    /// <summary>
    /// Source of the bridge act list: GetDataAsync gives the cached list, RefreshDataAsync
    /// reloads it and returns a status code.
    /// </summary>
    public interface IDataProvider
    {
        Task<List<ActeElementCCAM>> GetDataAsync();
        Task<int> RefreshDataAsync();
    }
}
