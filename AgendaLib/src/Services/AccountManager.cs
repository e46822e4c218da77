using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using AgendaLib.Models;
using JCFrameworkUILib.Web;
using Newtonsoft.Json;

namespace AgendaLib.Services
{
    /// <summary>
    /// Client of the account service of the online agenda (Constants.AccountEndpoint): roles,
    /// accounts and practitioner positions of a licence, and the account changes. Every call but
    /// the forgotten password carries the access token; an error answer throws
    /// CyvelixRestException.
    /// </summary>
    public class AccountManager
    {
        private const int Timeout = 30;
        private readonly string _endpoint;

        public AccountManager(string endpoint)
        {
            _endpoint = endpoint;
        }

        public async Task<ObservableCollection<RoleVM>> GetUserRoles(string accessToken)
        {
            string json = await CyvelixRestClient.GET(_endpoint + "/Roles", null, Timeout, accessToken);
            return JsonConvert.DeserializeObject<ObservableCollection<RoleVM>>(json);
        }

        public async Task<List<AccountVM>> GetCabinetUsers(string licence, string accessToken)
        {
            string json = await CyvelixRestClient.GET(_endpoint + "/Users", new Dictionary<string, string> { { "licence", licence } }, Timeout, accessToken);
            return JsonConvert.DeserializeObject<List<AccountVM>>(json);
        }

        public async Task<ObservableCollection<PraticienPosVM>> GetPraticienPos(string licence, string accessToken)
        {
            string json = await CyvelixRestClient.GET(_endpoint + "/PraticiensPos", new Dictionary<string, string> { { "licence", licence } }, Timeout, accessToken);
            return JsonConvert.DeserializeObject<ObservableCollection<PraticienPosVM>>(json);
        }

        /// <summary>
        /// Creates the account; the answer is the new account's identifier.
        /// </summary>
        public Task<string> Add(AccountVM account, string accessToken)
        {
            return CyvelixRestClient.POST(_endpoint, JsonConvert.SerializeObject(account), Timeout, accessToken);
        }

        public Task<string> Update(AccountVM account, string accessToken)
        {
            return CyvelixRestClient.POST(_endpoint + "/" + account.Id, JsonConvert.SerializeObject(account), Timeout, accessToken);
        }

        public Task<string> Delete(AccountVM account, string accessToken)
        {
            return CyvelixRestClient.POST(_endpoint + "/" + account.Id + "/Delete", string.Empty, Timeout, accessToken);
        }

        /// <summary>
        /// Asks the service to mail a password reset link to the account of this email.
        /// </summary>
        public async Task<bool> ForgetPassword(string email)
        {
            await CyvelixRestClient.POST(_endpoint + "/ForgotPassword", JsonConvert.SerializeObject(new { Email = email }), Timeout, null);
            return true;
        }
    }
}
