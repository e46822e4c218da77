using CalbeVo.Diagnostic;
using CalbeVo.Extensions;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace CalbeVo.Net
{
    /// <summary>
    /// Each verb method builds and disposes its own HttpClient, so no headers or base address carry
    /// over between calls; the token is applied per request.
    /// </summary>
    public class RestClient : IRestClient
    {
        #region Authorization header tools

        /// <summary>
        /// Construit les infos d'authorization dans le header de la requête HTTP
        /// </summary>
        private void BuildAuthorization(HttpClient client, string token, string tokenScheme)
        {
            if (!string.IsNullOrWhiteSpace(token))
            {
                // With a scheme the header becomes "Scheme token"; with a blank scheme the raw
                // token is sent unvalidated as the whole Authorization value. A blank or null
                // token adds no header at all.
                if (!string.IsNullOrWhiteSpace(tokenScheme))
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(tokenScheme, token);
                else
                    client.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", token);
            }
        }

        #endregion Authorization header tools

        #region GET

        /// <summary>
        /// Sends a GET request and returns the result in JSON string format.
        /// </summary>
        /// <param name="uri">Access uri</param>
        /// <param name="arguments">String arguments to use for requests that require parameters, ex : "param1=dsdsd&param2=rer"</param>
        /// <param name="timeoutSeconds">the timeout in seconds</param>
        public async Task<string> GET(string uri, string arguments, int timeoutSeconds, string token = null, string tokenScheme = "Bearer")
        {
            string responseContent = string.Empty;
            // Arguments are appended after a literal "?", so they must already be URL-encoded and
            // must not start with "?" themselves.
            if (!string.IsNullOrWhiteSpace(arguments))
                uri = uri + "?" + arguments;
            using (HttpClient client = new HttpClient() { BaseAddress = new Uri(uri), Timeout = TimeSpan.FromSeconds(timeoutSeconds) })
            {
                BuildAuthorization(client, token, tokenScheme);

                try
                {
                    // The full uri is passed again even though it is also the BaseAddress; an
                    // absolute request URI takes precedence over the base.
                    var response = await client.GetAsync(uri).ConfigureAwait(false);
                    // Only 200 counts as success for GET; 204 or any other 2xx status goes to
                    // ThrowRestException.
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                        responseContent = await response.Content.ReadAsStringAsync();
                    else
                        await ThrowRestException(response);
                }
                catch (RestException)
                {
                    // Rethrown as is so the status-carrying exception built from the response is
                    // not rewrapped by the general catch below.
                    throw;
                }
                catch (Exception e)
                {
                    // Transport failures, timeouts and bad URIs become a RestException with status
                    // 417 and the exception message as reason; the original exception is not kept
                    // as inner exception.
                    await ThrowRestException(new HttpResponseMessage() { StatusCode = System.Net.HttpStatusCode.ExpectationFailed, ReasonPhrase = e.Message });
                }
            }
            return responseContent;
        }

        /// <summary>
        /// Sends a GET request and returns the result in JSON string format.
        /// </summary>
        /// <param name="uri">Access uri</param>
        /// <param name="dicoParams">The request parameters are as follows: Key = ParameterName; Value = ParameterValue</param>
        /// <param name="timeoutSeconds">the timeout in seconds</param>
        public async Task<string> GET(string uri, Dictionary<string, string> dicoParams, int timeoutSeconds = 10, string token = null, string tokenScheme = "Bearer")
        {
            // Each pair is written as key=value& with key and value URL-encoded, e.g. {a:1, b:2} gives
            // "a=1&b=2&"; the trailing "&" is left in the query.
            string arguments = "";
            if (dicoParams != null)
            {
                foreach (var p in dicoParams)
                    arguments = arguments + Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? "") + "&";
            }
            // A null or empty dictionary yields an empty string, so the GET overload adds no "?"
            // to the uri.
            return await GET(uri, arguments, timeoutSeconds, token, tokenScheme);
        }

        public Task<string> Get(string uri, string arguments, int timeoutSeconds)
        {
            // Uses no token, so the default "Bearer" scheme has no effect here.
            return GET(uri, arguments, timeoutSeconds);
        }

        #endregion GET

        #region POST

        /// <summary>
        /// Sends a POST request and returns the result in JSON string format.
        /// </summary>
        /// <param name="uri">Access uri</param>
        /// <param name="datas">String datas in JSON format</param>
        /// <param name="timeoutSeconds">the timeout in seconds</param>
        public async Task<string> POST(string uri, string datas, int timeoutSeconds = 10, string token = null, string tokenScheme = "Bearer")
        {
            string responseContent = string.Empty;
            using (HttpClient client = new HttpClient() { BaseAddress = new Uri(uri), Timeout = TimeSpan.FromSeconds(timeoutSeconds) })
            {
                BuildAuthorization(client, token, tokenScheme);

                // The empty relative path makes the request go to BaseAddress itself, i.e. the uri
                // passed in.
                var response = await client.PostAsync("", new StringContent(datas, Encoding.UTF8, "application/json"));
                // Unlike GET, POST accepts 200, 201, 202 and 204; a 204 body reads as an empty
                // string.
                if (response.StatusCode == System.Net.HttpStatusCode.OK ||
                    response.StatusCode == System.Net.HttpStatusCode.Created ||
                    response.StatusCode == System.Net.HttpStatusCode.Accepted ||
                    response.StatusCode == System.Net.HttpStatusCode.NoContent)
                    responseContent = await response.Content.ReadAsStringAsync();
                else
                    await ThrowRestException(response);
            }
            return responseContent;
        }

        /// <summary>
        /// Sends a POST request and returns the result in JSON string format.
        /// </summary>
        /// <param name="uri">Access uri</param>
        /// <param name="datas">Binary datas</param>
        /// <param name="timeoutSeconds">the timeout in seconds</param>
        public async Task<string> POST(string uri, byte[] datas, int timeoutSeconds = 10, string token = null, string tokenScheme = "Bearer")
        {
            string responseContent = string.Empty;
            using (HttpClient client = new HttpClient() { BaseAddress = new Uri(uri), Timeout = TimeSpan.FromSeconds(timeoutSeconds) })
            {
                BuildAuthorization(client, token, tokenScheme);

                // No content type is set on the binary body.
                var response = await client.PostAsync("", new ByteArrayContent(datas));
                if (response.StatusCode == System.Net.HttpStatusCode.OK ||
                    response.StatusCode == System.Net.HttpStatusCode.Created ||
                    response.StatusCode == System.Net.HttpStatusCode.Accepted ||
                    response.StatusCode == System.Net.HttpStatusCode.NoContent)
                    responseContent = await response.Content.ReadAsStringAsync();
                else
                    await ThrowRestException(response);
            }
            return responseContent;
        }

        #endregion POST

        #region PUT

        /// <summary>
        /// Sends a PUT request and returns the result in JSON string format.
        /// </summary>
        /// <param name="uri">Access uri</param>
        /// <param name="datas">String datas in JSON format</param>
        /// <param name="timeoutSeconds">the timeout in seconds</param>
        public async Task<string> PUT(string uri, string datas, int timeoutSeconds = 10, string token = null, string tokenScheme = "Bearer")
        {
            string responseContent = string.Empty;
            using (HttpClient client = new HttpClient() { BaseAddress = new Uri(uri), Timeout = TimeSpan.FromSeconds(timeoutSeconds) })
            {
                BuildAuthorization(client, token, tokenScheme);

                var response = await client.PutAsync("", new StringContent(datas, Encoding.UTF8, "application/json"));
                // PUT reads the body only for 200 and 201; 202 and 204 return an empty string
                // without reading content.
                if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.Created)
                    responseContent = await response.Content.ReadAsStringAsync();
                else if (response.StatusCode == System.Net.HttpStatusCode.NoContent || response.StatusCode == System.Net.HttpStatusCode.Accepted)
                    responseContent = "";
                else
                    await ThrowRestException(response);
            }
            return responseContent;
        }

        #endregion PUT

        #region PATCH

        /// <summary>
        /// Sends a PATCH request and returns the result in JSON string format.
        /// </summary>
        /// <param name="uri">Access uri</param>
        /// <param name="datas">String datas in JSON format</param>
        /// <param name="timeoutSeconds">the timeout in seconds</param>
        public async Task<string> PATCH(string uri, string datas, int timeoutSeconds = 10, string token = null, string tokenScheme = "Bearer")
        {
            string responseContent = string.Empty;
            using (HttpClient client = new HttpClient() { BaseAddress = new Uri(uri), Timeout = TimeSpan.FromSeconds(timeoutSeconds) })
            {
                BuildAuthorization(client, token, tokenScheme);

                var response = await client.PatchAsync("", new StringContent(datas, Encoding.UTF8, "application/json"));
                // PATCH treats only 200 and 204 as success; 201 and 202 raise a RestException.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    responseContent = await response.Content.ReadAsStringAsync();
                else if (response.StatusCode == System.Net.HttpStatusCode.NoContent)
                    responseContent = "";
                else
                    await ThrowRestException(response);
            }
            return responseContent;
        }

        #endregion PATCH

        #region DELETE

        /// <summary>
        /// Sends a DELETE request and returns the result in JSON string format.
        /// </summary>
        /// <param name="uri">Access uri</param>
        /// <param name="timeoutSeconds">the timeout in seconds</param>
        public async Task<string> DELETE(string uri, int timeoutSeconds = 10, string token = null, string tokenScheme = "Bearer")
        {
            string responseContent = string.Empty;
            using (HttpClient client = new HttpClient() { BaseAddress = new Uri(uri), Timeout = TimeSpan.FromSeconds(timeoutSeconds) })
            {
                BuildAuthorization(client, token, tokenScheme);

                var response = await client.DeleteAsync("");
                // DELETE reads the body only on 200; 202 and 204 return an empty string.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    responseContent = await response.Content.ReadAsStringAsync();
                else if (response.StatusCode == System.Net.HttpStatusCode.NoContent || response.StatusCode == System.Net.HttpStatusCode.Accepted)
                    responseContent = string.Empty;
                else
                    await ThrowRestException(response);
            }
            return responseContent;
        }

        #endregion DELETE

        #region ThrowRestException

        /// <summary>
        /// Gère l'envoi des exceptions en fonction du code de retour http
        /// </summary>
        private async Task ThrowRestException(HttpResponseMessage response)
        {
            // This method never returns normally; every path throws, which is why callers can
            // await it in an else branch and fall through to return.
            if (response == null)
                throw new RestException(System.Net.HttpStatusCode.InternalServerError, "{error:\"Aucune réponse du serveur\"}");
            if (response.Content == null)
                throw new RestException(response.StatusCode, "{error:\"Le contenu de la réponse est vide\"}");
            // Body text is used only when the Content-Length header is known and positive; chunked
            // responses without a length throw with the status alone.
            if (response.Content.Headers.ContentLength > 0)
            {
                var c = await response.Content.ReadAsStringAsync();
                throw new RestException(response.StatusCode, c);
            }

            throw new RestException(response.StatusCode);
        }

        #endregion ThrowRestException
    }
}
