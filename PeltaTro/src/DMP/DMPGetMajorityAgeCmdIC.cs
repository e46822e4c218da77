/*
 * Request with no parameters; the constructor only sets the hl_getMajorityAge command name.
 */
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    public class DMPGetMajorityAgeCmdIC : SessionBaseCommandIC
    {
        public DMPGetMajorityAgeCmdIC()
        {
            Command = "hl_getMajorityAge";
        }
    }
}
