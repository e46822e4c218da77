using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services
{
    /// <summary>
    /// Represents the way you push a data, and as you are waiting to have a response.
    /// One instance implementation, one data batch
    /// </summary>
    /// <typeparam name="T">A round-trip type</typeparam>
    public interface IWebSocketCon<T>
    {
        /// <summary>
        /// Send a packet on the network, and waits for a response from the "other side".
        /// </summary>
        /// <param name="data">The data you want to send</param>
        /// <param name="timeout">Timeout in miliseconds. Defaults to 5000</param>
        /// <returns>Null if error occured, else the requested data</returns>
        Task<T> Send(object data, int timeout = 5000);
        /// <summary>
        /// The string overload sends the text as given; timeout is in milliseconds.
        /// </summary>
        Task<T> Send(string data, int timeout = 5000);
        /// <summary>
        /// The WithResult variants return a ResultIC wrapper around the response.
        /// </summary>
        Task<ResultIC<T>> SendWithResult(object data, int timeout = 5000);
        Task<ResultIC<T>> SendWithResult(string data, int timeout = 5000);
    }
}
