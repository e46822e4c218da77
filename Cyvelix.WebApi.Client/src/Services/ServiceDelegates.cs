/*
 * Declares the invitation handler type, carrying a sender and an IProxyConfiguration.
 */
namespace Cyvelix.WebApi.Client.Services
{
    public delegate void DelegateOnInvitationReceivedEventHandle(object sender, IProxyConfiguration proxyInvitationContext);
}
