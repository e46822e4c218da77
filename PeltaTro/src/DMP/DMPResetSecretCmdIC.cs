/*
 * Command for the hl_getPatientWebAccessPdf call. It adds a return-mode value plus optional phone
 * and email fields to the DMPInscBaseCommand fields it inherits.
 */
using Newtonsoft.Json;


namespace PeltaTro.DMP
{
    public class DMPResetSecretCmdIC : DMPInscBaseCommand
    {
        #region Construction

        public DMPResetSecretCmdIC()
        {
            Command = "hl_getPatientWebAccessPdf";
        }

        #endregion

        #region Propriétés

        /// <summary>
        /// Sent as an int, in keeping with the i_ prefix that this protocol's integer keys use,
        /// while the s_ keys carry strings.
        /// </summary>
        [JsonProperty("i_returnAsFile")]
        public int ReturnAsFile { get; set; }

        [JsonProperty("s_otpPhone")]
        public string MobilePhone { get; set; }

        [JsonProperty("s_otpEmail")]
        public string Email { get; set; }

        #endregion
    }
}
