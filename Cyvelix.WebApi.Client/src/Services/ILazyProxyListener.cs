/*
 * Declares a synchronous Start that listens for one ECyvelixServerRegister service, hands
 * invitations to onInvitation and takes a CancellationToken to end listening.
 */
using CalbeVo;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Threading;

namespace Cyvelix.WebApi.Client.Services
{
    public interface ILazyProxyListener
    {
        void Start(ECyvelixServerRegister service, DelegateOnInvitationReceivedEventHandle onInvitation, CancellationToken listenToken);
    }
}
