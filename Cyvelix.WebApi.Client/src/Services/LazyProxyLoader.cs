/*
 * Listens for server broadcasts and turns each endpoint it finds into a proxy configuration, which
 * it hands to the caller's invitation callback. Start passes straight through to StartListening.
 * StartListening logs the port and gives the work to a ServiceFinder that lives as long as the
 * loader. The cancellation token is passed on to the finder to end the listen.
 */
using CalbeVo;
using CalbeVo.Diagnostic;
using static CalbeVo.Juliew;
using CalbeVo.Net;

using System.Threading;

namespace Cyvelix.WebApi.Client.Services
{
    public class LazyProxyLoader : ILazyProxyListener
    {
        readonly ILogManager _logger;
        readonly ServiceFinder finder = new ServiceFinder();
        public LazyProxyLoader(ILogManager logger)
        {
            _logger = logger;
        }

        public void Start(ECyvelixServerRegister service, DelegateOnInvitationReceivedEventHandle onInvitation, CancellationToken listenToken)
        {

            StartListening(service, onInvitation, listenToken);
        }



        void StartListening(ECyvelixServerRegister service, DelegateOnInvitationReceivedEventHandle onInvitation, CancellationToken listenToken)
        {
            _logger?.Info($"Démarrage de l'écoute sur le port UDP {Service.BroadcastingPort}");
            // Each result's Uri is copied into a new OblaDorProxyConfiguration, and this loader is
            // passed as the sender. When onInvitation is null, results are dropped silently.
            finder.FindFromBroadcast(service, e => onInvitation?.Invoke(this, new OblaDorProxyConfiguration { Uri = e.Uri }), listenToken, _logger);
        }
    }
}
