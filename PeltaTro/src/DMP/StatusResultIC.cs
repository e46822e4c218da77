/*
 * Base reply exposing the s_status value, which the session, PDF and session-state replies extend.
 */
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    public class StatusResultIC
    {
        #region Propriétés

        [JsonProperty("s_status")]
        public Status Status
        {
            get; set;
        }

        #endregion
    }
}
