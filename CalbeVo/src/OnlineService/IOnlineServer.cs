/*
 * Lifecycle contract for a named server. It is initialized with an optional logger, exposes its
 * services, checks integrity, and has after-start, pause, resume and stop hooks that each return a
 * bool.
 */
using System.Collections.Generic;
using CalbeVo.Diagnostic;

namespace CalbeVo.OnlineService
{
    public interface IOnlineServer
    {
        void Initialize(ILogManager logger = null);
        string ServerName { get; }
        IEnumerable<IOnlineService> GetServices();
        bool CheckIntegrity();
        bool InitAfterStart();
        bool OnPause();
        bool OnResume();
        bool OnStop();
    }
}
