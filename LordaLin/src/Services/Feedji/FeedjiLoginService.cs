/*
 * Logs in to the Feedji token service and records the resulting activation. CallConnectAsync
 * encrypts the password and POSTs it with the login as JSON. It then parses the reply into
 * FeedjiLoginResponseData for logging. The raw reply is handed to the third-party service, which
 * activates the FEEDJI application for the given practitioner position. The result reflects that
 * activation, and every failure path ends in the same failure message.
 */
using Cyvelix;
using CalbeVo.Diagnostic;
using PeltaTro.ThirdParty;
using Cyvelix.WebApi.Client.Services;

using Newtonsoft.Json;

using System;
using System.Threading.Tasks;

namespace LordaLin.Services.Feedji
{
    /// <summary>
    /// The reply to the token request is deserialized into this type; only Upgrade_Site is read
    /// here.
    /// </summary>
    public class FeedjiLoginResponseData
    {
        public string UpdateToken { get; set; }
        public string Upgrade_Site { get; set; }
    }

    public class FeedjiLoginService : ILoginService
    {
        protected readonly ILogManager _logService;
        protected readonly IThirdPartyService _thirdPartyService;

        private readonly string FEEDJI_LOGIN_URI = "http://installer.feedji.pro/api/token";

        public FeedjiLoginService(ILogManager logService, IThirdPartyService thirdPartyService)
        {
            _logService = logService;
            _thirdPartyService = thirdPartyService;
        }

        /// <summary>
        /// Returns Success equal to the activation result when the exchange completes. Any
        /// exception, including a network error or unreadable JSON, is logged and turned into the
        /// generic invalid-credentials failure.
        /// </summary>
        public async Task<LoginCallbackMessage> CallConnectAsync(string login, string password, int? practitionerPosition)
        {
            // Clé et vecteur de chiffrement à renseigner
            byte[] keyBytes    = new byte[32];
            byte[] ivBytes     = new byte[16];
            var rcm            = new CalbeVo.Security.RijndaelCryptoManager(keyBytes, ivBytes);
            // Only the encrypted form of the password goes into the request body.
            string cryptedData = rcm.Encrypt(password);

            var loginRequest = new { Login = login, Password = cryptedData };

            try
            {
                // On instancie le service REST et on appelle la méthode POST pour obtenir le token
                var cli              = new CalbeVo.Net.RestClient();
                string loginResponse = await cli.POST(FEEDJI_LOGIN_URI, JsonConvert.SerializeObject(loginRequest), 10, null, "Bearer");

                // La réponse du serveur est un objet json contenant le token qu'il faut déserialiser
                var updateTokenObj = JsonConvert.DeserializeObject<FeedjiLoginResponseData>(loginResponse);

                _logService?.Info($"Un jeton a été correctement retourné pour le login {login}");
                _logService?.Info($"On l'enregistre sur la praticien POSITION {practitionerPosition}");
                _logService?.Info($"Site de mise à jour : {updateTokenObj.Upgrade_Site}");

                // On envoie à Cyvelix pour l'enregistrer dans la base
                bool bAppActivated = await _thirdPartyService.ActivateApplicationAsync(EThirdPartyApplication.FEEDJI, practitionerPosition, System.DateTime.Now.Date, null, loginResponse);

                return new LoginCallbackMessage() { Success = bAppActivated };
            }
            catch (Exception e)
            {
                _logService?.Error($"Echec de la tentative de connexion avec login {login}", e, false);
            }

            return new LoginCallbackMessage()
            {
                Success = false,
                ErrorMessage = "Le nom ou le mot de passe est invalide"
            };
        }

    }
}
