/*
 * Base JSON shapes for commands: subclasses set the protected command name, and session-bound
 * commands also carry a session id.
 */
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    public abstract class SessionBaseCommandIC : BaseCommandIC
    {
        [JsonProperty("s_sessionId")]
        public string Session { get; set; }
    }

    public abstract class BaseCommandIC
    {
        [JsonProperty("s_commandName")]
        protected string Command { get; set; }
    }
}
