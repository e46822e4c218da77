/*
 * Wraps a failed REST call in an exception whose ApiResponse carries the HTTP status and an error
 * text. The text comes from the Error field of a JSON body when that body parses, and only the
 * two-argument constructor falls back to the raw message when it does not. Every constructor sets
 * IsSuccess to false, and RestMessage mirrors Response.ErrorMessage.
 */
using System;
using System.Net;
using System.Web.Script.Serialization;

namespace CalbeVo.Net
{
    /// <summary>
    /// Type d'exception spécifique à tous les appels REST.
    /// </summary>
    public class RestException : Exception
    {
        /// <summary>
        /// Target type for JavaScriptSerializer; a message carrying an Error field yields that
        /// field's text.
        /// </summary>
        internal class Content
        {
            public string Error { get; set; }
        }

        public ApiResponse Response { get; set; }

        /// <summary>
        /// Message d'erreur du retour de l'exécution du webservice REST
        /// </summary>
        private string _restMessage;
        public string RestMessage
        {
            get { return _restMessage; }
            private set
            {
                _restMessage = value;
            }
        }

        /// <summary>
        /// ErrorMessage and RestMessage stay null here, and the base Exception keeps its default
        /// message.
        /// </summary>
        public RestException(HttpStatusCode code)
        {
            Response = new ApiResponse { HttpStatus = code, IsSuccess = false };
        }

        public RestException(HttpStatusCode code, string message) : base(message)
        {
            try
            {
                // Valid JSON without an Error field gives a null ErrorMessage rather than the raw
                // text; only a parse failure reaches the catch below.
                Response = new ApiResponse { HttpStatus = code, ErrorMessage = new JavaScriptSerializer().Deserialize<Content>(message).Error, IsSuccess = false };
            }
            catch
            {
                Response = new ApiResponse { HttpStatus = code, ErrorMessage = message, IsSuccess = false };
            }

            RestMessage = Response.ErrorMessage;
        }

        public RestException(HttpStatusCode code, string message, Exception innerException) : base(message, innerException)
        {
            string er = null;
            try
            {
                // On a parse failure er stays null, so unlike the two-argument constructor the raw
                // message is never used as ErrorMessage.
                er = new JavaScriptSerializer().Deserialize<Content>(message).Error;
            }
            catch
            { }

            Response = new ApiResponse { HttpStatus = code, ErrorMessage = er, IsSuccess = false };
            RestMessage = Response.ErrorMessage;
        }
    }

    /// <summary>
    /// Retour de l'appel, uniformisé en un résultat du code http ainsi qu'un message de retour minimal.
    /// </summary>
    public class ApiResponse
    {
        /// <summary>
        /// Defaults to true, but every RestException constructor sets it to false.
        /// </summary>
        public bool IsSuccess { get; set; } = true;

        public string ErrorMessage { get; set; }

        public HttpStatusCode HttpStatus { get; set; }

        public object Data { get; set; }
    }
}
