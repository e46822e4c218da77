/*
 * Fetches one practitioner's settings by position and maps the wire Settings entity to a
 * SettingsResource for the view. Unlike the REST-client calls, it sends the GET with its own
 * HttpClient and reads the body through the ReadAsAsync formatter extension. It returns null on
 * any failure after logging it.
 */
using CalbeVo.Extensions;
using CalbeVo.Net;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.Services;
using Newtonsoft.Json;
using ShortNoticeList.Model.FilterModels;
using System;
using System.CodeDom;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using CalbeVo.Diagnostic;
using ShortNoticeList.Presentation.Model;
using ShortNoticeList;

namespace ShortNoticeList.Model
{
    public class SettingsService : BaseServiceRoot, ISettingsService
    {
        #region Constant

        private readonly string API_SERVICE_BASE = "api/cyvelix/practitioners";
        private readonly string API_SETTINGS_PATH = "api/settings";

        #endregion Constant
        #region Constructors

        public SettingsService(IProxyConfiguration configuration, IRestClient restClient, ISCLogManager logger) : base(configuration, restClient,logger)
        {
            this.Logger.Info("Construction de SettingsService");
        }

        #endregion Constructors



        #region Interfaces implementation


        
        /// <summary>
        /// The position is written into the URI as text with no range check, so any value is passed
        /// through to the server as it is.
        /// </summary>
        public async Task<SettingsResource> GetSettingsAsync(int practitionerPosition)
        {
            try
            {
                // A fresh HttpClient is created for this single request and disposed when the
                // block ends.
                using (var client = new HttpClient())
                {
                    this.Logger.Info($"Récupération du paramétrage du praticien {practitionerPosition}");
                    // The URI is built as base, then api/cyvelix/practitioners, then api/settings,
                    // then the position, so the settings path sits under the practitioner path.
                    Uri uri = this.Configuration.Uri.Combine(this.API_SERVICE_BASE, this.API_SETTINGS_PATH, practitionerPosition.ToString());
                    HttpResponseMessage response = await client.GetAsync($"{uri}");
                    // A non-success status throws HttpRequestException here, and the catch below
                    // turns it into a logged null. Callers get the same null for an error status,
                    // a network fault or an unreadable body.
                    response.EnsureSuccessStatusCode();
                    return SettingsToViewModel.ToResource(await response.Content.ReadAsAsync<PeltaTro.OblaDor.Settings>());
                }
            }
            catch (Exception exception)
            {
                this.Logger.Error($"Echec de la récupération du paramétrage du praticien {practitionerPosition}", exception);
                return null;
            }
        }
        #endregion Interfaces implementation
    }
}
