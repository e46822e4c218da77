/*
 * Sends HTTP requests, each on a new HttpClient carrying a timeout in seconds and, when given, a
 * Bearer token. Every response goes through EnsureSuccess, which reads the body of a non-success
 * answer and throws CyvelixRestException with the status and that body. The POST overloads differ
 * only in the body they send, GET builds a query string, and GETFile streams the answer into a
 * file instead of returning text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace JCFrameworkUILib.Web
{
    /// <summary>
    /// Small REST client of the Cyvelix web components: JSON bodies in, response text out. An
    /// error status throws CyvelixRestException; a timeout ends in TaskCanceledException.
    /// </summary>
    public static class CyvelixRestClient
    {
        /// <summary>
        /// In seconds, because CreateClient passes it to TimeSpan.FromSeconds.
        /// </summary>
        public const int DefaultTimeout = 100;

        public static Task<string> POST(string url, string jsonData, int timeout = DefaultTimeout, string accessToken = null)
        {
            // A null JSON string is sent as an empty UTF-8 application/json body.
            return Send(HttpMethod.Post, url, new StringContent(jsonData ?? string.Empty, Encoding.UTF8, "application/json"), timeout, accessToken);
        }

        public static Task<string> POST(string url, byte[] data, int timeout = DefaultTimeout, string accessToken = null)
        {
            // A null array is sent as an empty body.
            var content = new ByteArrayContent(data ?? new byte[0]);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            return Send(HttpMethod.Post, url, content, timeout, accessToken);
        }

        /// <summary>
        /// parameters, when given, are added to the URL as a query string.
        /// </summary>
        public static Task<string> GET(string url, IDictionary<string, string> parameters, int timeout = DefaultTimeout, string accessToken = null)
        {
            if (parameters != null && parameters.Count > 0)
                url += (url.Contains("?") ? "&" : "?") + string.Join("&", parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));
            return Send(HttpMethod.Get, url, null, timeout, accessToken);
        }

        /// <summary>
        /// Downloads the answer into filename; true once the file is written.
        /// </summary>
        public static async Task<bool> GETFile(string url, string filename, int timeout = DefaultTimeout, string accessToken = null)
        {
            using (HttpClient client = CreateClient(timeout, accessToken))
            using (HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false))
            {
                // Throws before the file is created, so an error answer leaves no file behind.
                await EnsureSuccess(response).ConfigureAwait(false);
                // File.Create overwrites any existing file of that name.
                using (Stream file = File.Create(filename))
                {
                    await response.Content.CopyToAsync(file).ConfigureAwait(false);
                }
                return true;
            }
        }

        private static async Task<string> Send(HttpMethod method, string url, HttpContent content, int timeout, string accessToken)
        {
            using (HttpClient client = CreateClient(timeout, accessToken))
            using (var request = new HttpRequestMessage(method, url) { Content = content })
            using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
            {
                await EnsureSuccess(response).ConfigureAwait(false);
                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
        }

        private static HttpClient CreateClient(int timeout, string accessToken)
        {
            // A timeout of zero or less falls back to 100 seconds; for example 0 gives 100 s and
            // 30 gives 30 s.
            var client = new HttpClient { Timeout = TimeSpan.FromSeconds(timeout > 0 ? timeout : DefaultTimeout) };
            if (!string.IsNullOrEmpty(accessToken))
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            return client;
        }

        private static async Task EnsureSuccess(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                // The body is read before throwing, so the caller can inspect the server's error
                // text.
                string body = response.Content != null ? await response.Content.ReadAsStringAsync().ConfigureAwait(false) : null;
                throw new CyvelixRestException(response.StatusCode, body);
            }
        }
    }
}
