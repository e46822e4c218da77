/*
 * Commands for the session lifecycle. OpenSessionCmdIC derives from BaseCommandIC and sends a
 * timeout, while the close and get-state commands derive from SessionBaseCommandIC.
 */
using Newtonsoft.Json;


namespace PeltaTro.DMP
{
    public class OpenSessionCmdIC : BaseCommandIC
    {
        #region Construction

        public OpenSessionCmdIC()
        {
            Command = "hl_openSession";
			// Defaults to 1800 seconds, which is 30 minutes. Callers can overwrite TimeOut after
			// construction.
			TimeOut = 1800;
        }

        #endregion

        #region Propriétés

        [JsonProperty("i_timeoutInSeconds")]
        public int TimeOut
        {
            get; set;
        }

        #endregion
    }

    public class CloseSessionCmdIC : SessionBaseCommandIC
    {
        #region Construction

        public CloseSessionCmdIC()
        {
            Command = "hl_closeSession";
        }

        #endregion
    }

    public class GetSessionStateCmdIC : SessionBaseCommandIC
    {
        #region Construction

        public GetSessionStateCmdIC()
        {
            Command = "hl_getSessionState";
        }

        #endregion

    }
}
