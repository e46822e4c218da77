/*
 * Request that changes a user's access for one INSC, sending the action as an enum and the
 * treating-physician setting as an integer.
 */
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    public class DMPUpdateUserAccessCmdIC : DMPInscBaseCommand
    {
        public DMPUpdateUserAccessCmdIC()
        {
            Command = "hl_updateUserDmpAccessAuthorization";
        }

        [JsonProperty("i_action")]
        public AuthAction AuthAct { get; set; }
        [JsonProperty("i_setTreatingPhysician")]
        public int IsTreatingPractitionnar { get; set; }
    }
}
