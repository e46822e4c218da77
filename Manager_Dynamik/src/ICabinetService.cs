/*
 * Declares one asynchronous lookup that returns a cabinet id as an integer.
 */
using System.Threading.Tasks;

namespace Manager_Dynamik
{
    public interface ICabinetService
    {
        Task<int> GetIdCabinetAsync();
    }
}
