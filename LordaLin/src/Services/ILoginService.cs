/*
 * Contract for an asynchronous sign-in with login, password and an optional practitioner position.
 */
using System.Threading.Tasks;
using Cyvelix.WebApi.Client.Resources;

namespace LordaLin.Services
{
    public interface ILoginService
    {
        Task<LoginCallbackMessage> CallConnectAsync(string login, string password, int? practitionerPosition);
    }
}
