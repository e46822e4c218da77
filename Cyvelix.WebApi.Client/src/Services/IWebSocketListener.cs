using CalbeVo;
using System;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services
{
    /// <summary>
    /// Wraps websocket connexion and allow a simple request or a watcher growing until canceled by a user
    /// </summary>
    /// <typeparam name="T">Result type that you normally want to fetch</typeparam>
    public interface IWebSocketListener<T> : IDisposable
    {
        /// <summary>
        /// Raised each time the watcher receives a new status.
        /// </summary>
        event EventHandler<T> StatusChanged;
        /// <summary>
        /// Raised when the watcher stops.
        /// </summary>
        event EventHandler WatcherAborted;
        /// <summary>
        /// Send a request through webscoket and monitor the result for a process that is never finished
        /// </summary>
        /// <param name="data">Request to send</param>
        /// <param name="timeoutInMs">Timeout in ms to receive the first answer</param>
        /// <param name="wathcerMinimumSpanInSeconds">minimal time waitings</param>
        /// <returns>void but you start watching the result for as long as you want the wacher to run.</returns>
        Task<ResultIC<T>> StartWatcher(object data, int timeoutInMs = 5000, int wathcerMinimumSpanInSeconds = 2);
    }
}
