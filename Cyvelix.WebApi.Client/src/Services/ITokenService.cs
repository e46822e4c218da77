/*
 * Declares an internal contract, visible only inside this assembly, that asynchronously yields a
 * full-access web API token string.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using PeltaTro.Web;
using Cyvelix.WebApi.Client.Services;

namespace Cyvelix.WebApi.Client.Services
{
    internal interface ITokenService
    {
        Task<string> GetWebApiFullAccessTokenAsync(); 
    }
}
