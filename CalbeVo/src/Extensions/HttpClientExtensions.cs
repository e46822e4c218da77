using System.Net.Http;
using System.Threading.Tasks;

namespace CalbeVo.Extensions
{
    /// <summary>
    /// HTTP PATCH, which HttpClient of the .NET Framework does not offer.
    /// </summary>
    public static class HttpClientExtensions
    {
        public static Task<HttpResponseMessage> PatchAsync(this HttpClient client, string requestUri, HttpContent content)
        {
            var request = new HttpRequestMessage(new HttpMethod("PATCH"), requestUri) { Content = content };
            return client.SendAsync(request);
        }
    }
}
