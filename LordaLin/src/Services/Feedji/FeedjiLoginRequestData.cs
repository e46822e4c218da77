/*
 * A login request holding a login name and a password kept as raw bytes.
 */
using Cyvelix;
using CalbeVo.Diagnostic;
using PeltaTro.ThirdParty;
using Cyvelix.WebApi.Client.Services;

using Newtonsoft.Json;


namespace LordaLin.Services.Feedji
{
    internal class FeedjiLoginRequestData
    {
        internal string Login { get; set; }
        internal byte[] Password { get; set; }
    }
}
