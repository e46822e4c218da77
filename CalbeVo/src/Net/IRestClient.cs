/*
 * Contract for an asynchronous HTTP client with one method per verb, each returning the response
 * as a string. Every call takes a timeout in seconds and an optional token whose scheme defaults
 * to "Bearer".
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalbeVo.Net
{
    public interface IRestClient
    {
        /// <summary>
        /// Unlike the other calls, this GET overload has no default timeout and takes its arguments
        /// as one string, while the next overload takes them as a dictionary.
        /// </summary>
        Task<string> GET(string uri, string arguments, int timeoutSeconds, string token = null, string tokenScheme = "Bearer");
        Task<string> GET(string uri, Dictionary<string, string> dicoParams, int timeoutSeconds = 10, string token = null, string tokenScheme = "Bearer");

        Task<string> POST(string uri, string datas, int timeoutSeconds = 10, string token = null, string tokenScheme = "Bearer");
        Task<string> POST(string uri, byte[] datas, int timeoutSeconds = 10, string token = null, string tokenScheme = "Bearer");

        Task<string> PUT(string uri, string datas, int timeoutSeconds = 10, string token = null, string tokenScheme = "Bearer");

        Task<string> PATCH(string uri, string datas, int timeoutSeconds = 10, string token = null, string tokenScheme = "Bearer");

        Task<string> DELETE(string uri, int timeoutSeconds = 10, string token = null, string tokenScheme = "Bearer");
    }
}
