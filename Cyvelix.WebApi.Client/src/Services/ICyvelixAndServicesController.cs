/*
 * Declares a controller contract that reports whether a process is running, returning hwnd through
 * an out parameter, and stops or starts everything asynchronously while raising progression
 * events, plus a settings contract giving two stop timeouts in seconds.
 */
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services
{
    public interface ICyvelixAndServicesController
    {
        bool IsCyvelixRunning(out int hwnd);
        Task<bool> StopAllAndWaitAsync();
        Task<bool> StartAllAndWaitAsync(bool startCyvelix = true);
        event DelegateOnRestartServiceProgressionChangedEventHandler OnRestartServiceProgressionChanged;
    }

    public interface ICyvelixAndServicesControllerSettingsService
    {
        int CyvelixStopTimeout_sec { get; }
        int ServicesStopTimeout_sec { get; }
    }
}
