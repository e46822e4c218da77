/*
 * Patient status query: DMPInscBaseCommand adds an INSC to a session command, and the reply nests
 * StatusInfo, then AdministrativeData, then InsInfo, matching the JSON objects ExistingTestAnswer,
 * AdminData and Ins.
 */
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    /// <summary>
    /// Shared base for commands that name one patient by INSC; DMPStatusCmdIC and
    /// DMPUpdateUserAccessCmdIC derive from it.
    /// </summary>
    public abstract class DMPInscBaseCommand : SessionBaseCommandIC
    {
        [JsonProperty("s_insc")]
        public string INSC { get; set; }
    }

    public class DMPStatusCmdIC : DMPInscBaseCommand
    {
        public DMPStatusCmdIC()
        {
            Command = "hl_getDirectAuthenticationDMPStatus";
        }
    }

    public class InsInfo
    {
        [JsonProperty("s_ins")]
        public string Ins { get; set; }
        [JsonProperty("s_insType")]
        public string InsType { get; set; }
    }

    public class AdministrativeData
    {
        [JsonProperty("Ins")]
        public InsInfo INS { get; set; }
        [JsonProperty("s_birthday")]
        public string BirthDay { get; set; }
        [JsonProperty("s_patientGivenName")]
        public string PatientFirstName { get; set; }
        [JsonProperty("s_patientName")]
        public string Name { get; set; }
    }

    public class StatusInfo
    {
        [JsonProperty("AdminData")]
        public AdministrativeData AdminInf { get; set; }
        /// <summary>
        /// Enum properties here are read from integer JSON values, which Newtonsoft.Json maps onto
        /// enum members by number.
        /// </summary>
        [JsonProperty("i_dmpStatus")]
        public DMPStatus Status { get; set; }
        [JsonProperty("i_sex")]
        public DMPSex Sex { get; set; }
        [JsonProperty("i_userAuthorization")]
        public int Authorization { get; set; }
        [JsonProperty("s_closingDate")]
        public string ClosingDate { get; set; }
        [JsonProperty("s_closingMessage")]
        public string ClosingMsg { get; set; }
    }

    public class DMPStatusResultIC : StatusResultIC
    {
        [JsonProperty("ExistingTestAnswer")]
        public StatusInfo StatusInfo { get; set; }
        /// <summary>
        /// Kept as the raw integer of i_treatingPhysician rather than converted to a bool.
        /// </summary>
        [JsonProperty("i_treatingPhysician")]
        public int IsTreatingPrat { get; set; }
    }
}
