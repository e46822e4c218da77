using System;
using System.Net;
using JCFrameworkUILib.Helpers;
using Newtonsoft.Json;

namespace JCFrameworkUILib.Web
{
    /// <summary>
    /// Raised by CyvelixRestClient when the server answers with an error status; ErrorResponse
    /// keeps the body of that answer.
    /// </summary>
    public class CyvelixRestException : Exception
    {
        public HttpStatusCode StatusCode { get; private set; }

        public string ErrorResponse { get; private set; }

        public int ErrorCode { get { return (int)StatusCode; } }

        public CyvelixRestException(HttpStatusCode statusCode, string errorResponse)
            : base(string.Format("{0} ({1})", statusCode, (int)statusCode))
        {
            StatusCode = statusCode;
            ErrorResponse = errorResponse;
        }

        /// <summary>
        /// The server's message when the body is an ErrorServerResponse (with a model state or a
        /// message), else the raw body, else the status.
        /// </summary>
        public string GetErrorMessage()
        {
            try
            {
                ErrorServerResponse error = JsonConvert.DeserializeObject<ErrorServerResponse>(ErrorResponse ?? string.Empty);
                if (error != null && (error.ModelState != null || !string.IsNullOrWhiteSpace(error.Message)))
                    return error.GetErrorMessage();
            }
            catch (JsonException)
            {
            }
            return string.IsNullOrWhiteSpace(ErrorResponse) ? Message : ErrorResponse;
        }
    }
}
