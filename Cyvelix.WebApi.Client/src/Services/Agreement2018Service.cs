/*
 * Wraps the api/agreement endpoints: it reads practitioner progressions and codes, posts updates
 * to them, and fetches former codes for a day. Each method builds the request path with
 * Configuration.Uri.Combine, sends it through RestClient with a 10 second timeout, and converts
 * the JSON with Newtonsoft. No method lets an exception reach the caller. Any failure is logged
 * and becomes null for reads or false for updates. Only the two progression reads send an
 * agreementId header, and they fall back to a fixed first-step key when the caller gives no id.
 */
using CalbeVo.Diagnostic;
using CalbeVo.Extensions;
using CalbeVo.Net;
using PeltaTro.Agreement;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services
{
    public class Agreement2018Service : BaseServiceRoot, IAgreement2018Service
    {
        private readonly string API_SERVICE_BASE = "api/agreement";
        /// <summary>
        /// Fixed key that goes into the agreementId header whenever a progression read is called
        /// without an explicit agreement id.
        /// </summary>
        private readonly Guid AGREEMENT2018_FIRSTSTEP_KEY = new Guid("DDD0C23E-0669-4FFD-B60D-0480ED86FA2C");

        public Agreement2018Service(IProxyConfiguration configuration, IRestClient restClient, ILogManager logger)
            : base(configuration, restClient, logger)
        {
        }

        /// <summary>
        /// Reads one practitioner's progression from progressions/{position}. A null result covers
        /// both a failed call and a response body that deserializes to null.
        /// </summary>
        public async Task<Agreement2018Progression> GetProgressionByPractitionerAsync(int practitionerPosition
            , Guid? agreementId = null)
        {
            try
            {
                var headers = new Dictionary<string, string>();
                // The header is always present. For example, GetProgressionByPractitionerAsync(12)
                // sends the first-step key, while GetProgressionByPractitionerAsync(12, id) sends
                // that id instead.
                headers["agreementId"] = (agreementId ?? AGREEMENT2018_FIRSTSTEP_KEY).ToString("");

                return JsonConvert.DeserializeObject<Agreement2018Progression>(
                    await this.RestClient.GET(
                        $"{this.Configuration.Uri.Combine(this.API_SERVICE_BASE, "progressions", practitionerPosition.ToString())}",
                        headers,
                        timeoutSeconds: 10
                        )
                    );
            }
            catch (Exception e)
            {
                this.Logger?.Error($"Echec de la lecture de la progression Convention pour le praticien POSITION {practitionerPosition}", e, false);
                return null;
            }
        }

        /// <summary>
        /// Uses the same agreementId header rule as the single read, but calls progressions with no
        /// position segment and returns the whole list.
        /// </summary>
        public async Task<List<Agreement2018Progression>> GetAllProgressionsAsync(Guid? agreementId = null)
        {
            try
            {
                var headers = new Dictionary<string, string>();
                headers["agreementId"] = (agreementId ?? AGREEMENT2018_FIRSTSTEP_KEY).ToString("");

                return JsonConvert.DeserializeObject<List<Agreement2018Progression>>(
                    await this.RestClient.GET(
                        $"{this.Configuration.Uri.Combine(this.API_SERVICE_BASE, "progressions")}",
                        headers,
                        timeoutSeconds: 10)
                    );
            }
            catch (Exception e)
            {
                this.Logger?.Error("Echec de la lecture des progressions Convention", e, false);
                return null;
            }
        }

        /// <summary>
        /// A null argument returns false before any request is sent.
        /// </summary>
        public async Task<bool> UpdateProgressionAsync(Agreement2018Progression progression)
        {
            if (progression == null)
            {
                return false;
            }

            try
            {
                // NullValueHandling.Ignore drops null properties from the JSON, so the server
                // receives only the fields that are set.
                await this.RestClient.POST(
                    $"{this.Configuration.Uri.Combine(this.API_SERVICE_BASE, "progressions")}",
                    JsonConvert.SerializeObject(progression, new JsonSerializerSettings()
                    {
                        NullValueHandling = NullValueHandling.Ignore
                    }),
                    timeoutSeconds: 10
                    );
                // True only means the POST completed without throwing. The response body is never
                // read here.
                return true;
            }
            catch (Exception e)
            {
                // The guard above ensures progression is not null, so reading PractitionerPosition
                // inside the handler is safe from a null dereference.
                this.Logger?.Error($"Echec de la mise à jour de la progression du praticien POSITION {progression.PractitionerPosition}", e, false);
                return false;
            }
        }

        /// <summary>
        /// The GET goes to api/agreement/{position} directly, with no progressions segment.
        /// PreserveReferencesHandling.All makes the deserializer resolve $id/$ref markers, so an
        /// object referenced several times in the payload maps to a single instance.
        /// </summary>
        public async Task<List<Agreement2018Code>> GetCodesByPractitionerAsync(int practitionerPosition)
        {
            try
            {
                return JsonConvert.DeserializeObject<List<Agreement2018Code>>
                    (
                        await this.RestClient.GET($"{this.Configuration.Uri.Combine(this.API_SERVICE_BASE, practitionerPosition.ToString())}", timeoutSeconds: 10, arguments: string.Empty)
                        , new JsonSerializerSettings()
                        {
                            PreserveReferencesHandling = PreserveReferencesHandling.All
                        }
                    );
            }
            catch (Exception e)
            {
                this.Logger?.Error($"Echec de la lecture des codes du praticien POSITION {practitionerPosition}", e, false);
                return null;
            }
        }

        /// <summary>
        /// The server's response body decides the result here, because it is deserialized as a
        /// bool. A body that is not a bool throws, which also ends in false. The codes are
        /// serialized with default settings, so null fields are sent.
        /// </summary>
        public async Task<bool> UpdateCodesAsync(IEnumerable<Agreement2018Code> codes)
        {
            try
            {
                return JsonConvert.DeserializeObject<bool>(
                        await this.RestClient.POST($"{this.Configuration.Uri.Combine(this.API_SERVICE_BASE)}"
                        , JsonConvert.SerializeObject(codes)
                        , timeoutSeconds: 10
                        )
                    );
            }
            catch (Exception e)
            {
                this.Logger?.Error($"Echec de la mise à jour de code agréement 2018", e, false);
                return false;
            }
        }

		/// <summary>
		/// The path ends in former/{date}, where the date is formatted yyyy-MM-dd. The time of day
		/// is dropped, so any two times on the same day request the same URL.
		/// </summary>
		public async Task<List<Agreement2018FormerCode>> GetFormerCodes(DateTime AtDate)
		{
			try
			{
				return 
					JsonConvert.DeserializeObject<List<Agreement2018FormerCode>>
					(
						await this.RestClient.GET($"{this.Configuration.Uri.Combine(this.API_SERVICE_BASE, "former",AtDate.ToString("yyyy-MM-dd"))}",
                        timeoutSeconds: 10, arguments: string.Empty)
					);
                
			}
			catch (Exception e)
			{
				this.Logger?.Error("Echec de la lecture des progressions Convention", e, false);
				return null;
			}
		}
    }
}
