/*
 * Calls the REST endpoints under api/Bridges through an injected rest client. It sends a patient
 * to a bridge, lists the installed bridges, asks which bridges match a shortcut image path, and
 * launches a shortcut. Each method first checks the configuration, its Uri and the rest client,
 * builds the request address with Combine, and parses the JSON reply with Newtonsoft. Guard
 * failures are thrown inside the same try, so they reach the catch like transport errors: they are
 * logged, and the method returns false or null instead of throwing. The optional data-server proxy
 * is serialized as the body of both POST requests.
 */
using CalbeVo.Extensions;
using CalbeVo.Diagnostic;
using CalbeVo.Net;
using PeltaTro.DMP;
using PeltaTro.Link;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services
{
    public class BridgesService : IBridgesService
    {
        private readonly ILogManager _logger;
        private readonly IProxyConfiguration _configuration;
        private readonly IRestClient _restClient;
        /// <summary>
        /// Optional and null by default. SendPatient2BridgeAsync refuses to run without it. Both
        /// POST methods serialize it as the request body, and LaunchShorcut does not check it, so a
        /// null proxy is sent as the JSON text null.
        /// </summary>
        private readonly IProxyConfiguration _dataServerProxy;

        /// <summary>
        /// First segment given to Combine by every method, so every request goes under this path of
        /// the configured Uri.
        /// </summary>
        private readonly string API_BRIDGE_SERVICE_BASE = "api/Bridges";

        public BridgesService(
            IProxyConfiguration configuration,
            IRestClient restClient, 
            ILogManager logger,
            IProxyConfiguration dataServerProxy = null)
        {
            _logger = logger;
            _configuration = configuration;
            _restClient = restClient;
            _dataServerProxy = dataServerProxy;
        }

        /// <summary>
        /// Envoie d'un patient identifié par son id au bridge imagerie.
        /// </summary>
        /// <param name="patientId">L'identifiant du patient.</param>
        /// <param name="bridgeKey">The gateway.</param>
        /// <returns>
        /// True si réussi, false sinon.
        /// </returns>
        public async Task<bool> SendPatient2BridgeAsync(uint patientId, string bridgeKey = null)
        {
            // Declared outside the try so the catch can log it; it stays empty when a guard throws
            // before the address is built.
            string strUri = "";
            try
            {
                // patientId is unsigned, so the < 1 test only matches 0. A zero id or a missing
                // proxy throws here, the catch below turns that into false, and no request is
                // made.
                if (patientId < 1 || _dataServerProxy == null)
                {
                    throw new ArgumentException("Le server de donnée ne doit pas être null!");
                }
                if (_configuration == null)
                {
                    throw new InvalidOperationException("La connexion au web api Cyvelix est indéterminée");
                }
                if (_configuration.Uri == null)
                {
                    throw new InvalidOperationException("La connexion au web api Cyvelix est non définie");
                }
                if (_restClient == null)
                {
                    throw new InvalidOperationException("L'opérateur est non défini");
                }

                // A null bridgeKey becomes an empty segment. For example, bridgeKey "K" and
                // patientId 42 give api/Bridges/K/Send/42 under the configured Uri.
                strUri = $"{_configuration.Uri.Combine(API_BRIDGE_SERVICE_BASE, (bridgeKey ?? ""), "Send", $"{patientId}")}";
                // The reply body is read as a JSON boolean, and that value is returned as the
                // result; 10 is passed to POST as its timeout argument.
                return JsonConvert.DeserializeObject<bool>(
                    await _restClient.POST(strUri,
                                          JsonConvert.SerializeObject(_dataServerProxy),
                                          10));

            }
            catch (Exception e)
            {
                // Every failure, including the guard exceptions above, ends here with false, so
                // callers cannot tell a refused send from a failed call.
                _logger.Error($"Echec de l'envoi d'un patient ({strUri})", e);
                return false;
            }
        }

        /// <summary>
        /// Récupération des informations bridges imagerie disponibles sur le serveur.
        /// </summary>
        /// <returns>
        /// Le liste des informations bridges.
        /// </returns>
        public async Task<List<BridgeInfo>> GetInstalledBridgesInfo()
        {
            try
            {
                if (_configuration == null)
                {
                    throw new InvalidOperationException("La connexion au web api Cyvelix est indéterminée");
                }
                if (_configuration.Uri == null)
                {
                    throw new InvalidOperationException("La connexion au web api Cyvelix est non définie");
                }
                if (_restClient == null)
                {
                    throw new InvalidOperationException("L'opérateur est non défini");
                }


                // GET on the bare base path with an empty query. The parsed list is returned as
                // is, and any failure gives null.
                return JsonConvert.DeserializeObject<List<BridgeInfo>>(
                    await _restClient.GET($"{_configuration.Uri.Combine(API_BRIDGE_SERVICE_BASE)}", "", 10));
            }
            catch (Exception e)
            {
                _logger.Error($"Echec de lors de la récupération des bridges imagerie", e);
                return null;
            }
        }
        /// <summary>
        /// Vérifie la présence d'un bridge de type ImagingBridge
        /// </summary>
        /// <returns>
        /// Le liste des informations bridges.
        /// </returns>
        public async Task<List<BridgeInfo>> IsShorcutImage(string path)
        {
            try
            {
                if (_configuration == null)
                {
                    throw new InvalidOperationException("La connexion au web api Cyvelix est indéterminée");
                }
                if (_configuration.Uri == null)
                {
                    throw new InvalidOperationException("La connexion au web api Cyvelix est non définie");
                }
                if (_restClient == null)
                {
                    throw new InvalidOperationException("L'opérateur est non défini");
                }
                // Throws for a null or relative path; the catch then returns null without any
                // request being made.
                var uri = new Uri(path);

                return JsonConvert.DeserializeObject<List<BridgeInfo>>(
                    await _restClient.GET($"{_configuration.Uri.Combine(API_BRIDGE_SERVICE_BASE,"IsShortCutImage")}", "path="+ Uri.EscapeDataString(Uri.UnescapeDataString(uri.AbsolutePath)),2));
            }
            catch (Exception e)
            {
                _logger.Error($"Echec de lors de la récupération des bridges imagerie", e);
                return null;
            }
        }

        /// <summary>
        /// Lance un raccourci via le bridge indiqué
        /// </summary>
        /// <returns>
        /// True si réussi, false sinon.
        /// </returns>
        public async Task<bool> LaunchShorcut(string bridgeKey, string strPath)
        {
            string strUri = "";
            try
            {
                // Both values are required, and blank strings count as missing; the
                // ArgumentException is caught below and turned into false.
                if (String.IsNullOrWhiteSpace(strPath)|| String.IsNullOrWhiteSpace(bridgeKey))
                {
                    throw new ArgumentException("La paserelle ou le path ne peuvent être null.");
                }
                if (_configuration == null)
                {
                    throw new InvalidOperationException("La connexion au web api Cyvelix est indéterminée");
                }
                if (_configuration.Uri == null)
                {
                    throw new InvalidOperationException("La connexion au web api Cyvelix est non définie");
                }
                if (_restClient == null)
                {
                    throw new InvalidOperationException("L'opérateur est non défini");
                }
                // As in IsShorcutImage, a relative or malformed path throws here and the method
                // returns false.
                var uri = new Uri(strPath);

                // The query is added inside the last Combine segment, so the path is escaped as a
                // query value to keep characters such as & or # inside it.
                strUri = $"{_configuration.Uri.Combine(API_BRIDGE_SERVICE_BASE,(bridgeKey?? ""),"Launch?path="+Uri.EscapeDataString(Uri.UnescapeDataString(uri.AbsolutePath)))}";

                // Same body as SendPatient2BridgeAsync: the serialized data-server proxy. The
                // reply is read as a JSON boolean.
                return JsonConvert.DeserializeObject<bool>(
                                await _restClient.POST(strUri,
                                                      JsonConvert.SerializeObject(_dataServerProxy),
                                                      10));
            }
            catch (Exception e)
            {
                // strUri is still empty here when a guard or the Uri parse failed.
                _logger.Error($"Echec de l'envoi d'un patient ({strUri})", e);
                return false;
            }
        }
    }
}
