/*
 * Deserialization target for an error reply. It holds numeric error code and type, a context, a
 * description, extended details, a type description and the s_status value, each bound to its JSON
 * key.
 */
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    public class ErrorResultIC
    {
        #region Propriétés

        [JsonProperty("i_apiErrorCode")]
        public int Code
        {
            get; set;
        }

        [JsonProperty("i_apiErrorType")]
        public int Type
        {
            get; set;
        }

        [JsonProperty("s_apiErrorContext")]
        public string Context
        {
            get; set;
        }


        [JsonProperty("s_apiErrorDescription")]
        public string Description
        {
            get; set;
        }

        [JsonProperty("s_apiErrorExtendedInformations")]
        public string Details
        {
            get; set;
        }

        [JsonProperty("s_apiErrorTypeDescription")]
        public string TypeDescription
        {
            get; set;
        }

        /// <summary>
        /// Declared here directly rather than inherited from StatusResultIC, though it reads the
        /// same s_status key.
        /// </summary>
        [JsonProperty("s_status")]
        public Status Status
        {
            get; set;
        }

        #endregion
    }
}
