/*
 * Declares two asynchronous reads, one for patients in the waiting room and one for waiting room
 * settings, each optionally narrowed by pratId, which defaults to null.
 */
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services
{
    public interface IWaitingRoomService
    {
        Task<ResultFromWatingRoom> GetPatientInWaitingRoomAsync(int? pratId = null);

        Task<ResultWaitingRoomSettings> GetWaitingRoomSettings(int? pratId = null);

    }
}
