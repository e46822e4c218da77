/*
 * Command for the hl_createDmp call. It builds on SessionBaseCommandIC and adds two patient
 * payloads, serialized under the JSON keys DmpAdministrativeData and VitaleData.
 */
using Newtonsoft.Json;


namespace PeltaTro.DMP
{
    public class DMPCreateCmdIC : SessionBaseCommandIC
    {
        #region Construction

        public DMPCreateCmdIC()
        {
            Command = "hl_createDmp";
        }

        #endregion

        #region Propriétés

        [JsonProperty("DmpAdministrativeData")]
        public DMPAdministrativeData PatientAdministrativeData
        {
            get; set;
        }

        [JsonProperty("VitaleData")]
        public VitaleData PatientVitaleData
        {
            get; set;
        }

        #endregion
    }
}
