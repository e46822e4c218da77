/*
 * Wraps the web API's third-party routes. Each public method builds a route with Route, adds a
 * query string with Query or a JSON body, and runs the request through CallAsync, which logs it
 * and deserializes the answer. Any exception raised while building, sending or reading is caught
 * there and becomes default. The methods returning bool turn that into false with ?? false, and
 * the others return null.
 */
using CalbeVo.Diagnostic;
using CalbeVo.Extensions;
using CalbeVo.Net;
using Newtonsoft.Json;
using PeltaTro.ThirdParty;
using PeltaTro.ThirdParty.Feedji;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services
{
    /// <summary>
    /// Third-party applications (Feedji...) through the Cyvelix web API: activation and token of an
    /// application, Feedji quotes and patients, documents the applications send back. Every call
    /// answers null (or false) when it fails; the failure is logged.
    /// </summary>
    public class ThirdPartyService : BaseServiceRoot, IThirdPartyService
    {
        private readonly string API_SERVICE_BASE = "api/ThirdParty";

        public ThirdPartyService(IProxyConfiguration configuration, IRestClient restClient, ILogManager logger)
            : base(configuration, restClient, logger)
        {
        }

        /// <summary>
        /// Passes API_SERVICE_BASE followed by the parts, in order, to Uri.Combine on the
        /// configured Uri. For example, Route("Feedji", "Patient", "42") hands it api/ThirdParty,
        /// Feedji, Patient and 42.
        /// </summary>
        private string Route(params string[] parts) => Configuration.Uri.Combine(new[] { API_SERVICE_BASE }.Concat(parts).ToArray()).ToString();

        /// <summary>
        /// Drops arguments whose value is null and writes a DateTime in the round-trip "o" format;
        /// any other value, enums by their names, goes through the invariant culture. Each value is
        /// escaped and the pairs are joined with &amp;. For example, (patientId, 12), (from_utc,
        /// null), (pageSize, 50) gives patientId=12&amp;pageSize=50, and all-null arguments give an
        /// empty string.
        /// </summary>
        private static string Query(params (string Key, object Value)[] arguments)
            => string.Join("&", arguments.Where(a => a.Value != null)
                .Select(a => a.Key + "=" + Uri.EscapeDataString(a.Value is DateTime d ? d.ToString("o", CultureInfo.InvariantCulture) : Convert.ToString(a.Value, CultureInfo.InvariantCulture))));

        /// <summary>
        /// The request is awaited inside the try, so a failure in the route, the request or the
        /// deserializing is logged under name and becomes default(T). A body of "null" also
        /// deserializes to null.
        /// </summary>
        private async Task<T> CallAsync<T>(string name, Func<Task<string>> call)
        {
            try
            {
                this.Logger?.Info($"{name} - appel du service tiers.");
                return JsonConvert.DeserializeObject<T>(await call());
            }
            catch (Exception err)
            {
                this.Logger?.Error($"{name} - Echec de l'appel du service tiers.", err, false);
                return default(T);
            }
        }

        /// <summary>
        /// The result stays a bool?, so a failed call (null) can be told apart from an inactive
        /// application (false).
        /// </summary>
        public Task<bool?> IsApplicationActivAsync(EThirdPartyApplication application, int? practitionerPosition)
            => CallAsync<bool?>(nameof(IsApplicationActivAsync), () => RestClient.GET(Route(application.ToString(), "Active"), Query(("practitionerPosition", practitionerPosition)), 10));

        /// <summary>
        /// authObject is serialized on its own, so the body is a quoted JSON string holding the
        /// text, not the text itself.
        /// </summary>
        public async Task<bool> UpdateApplicationAuthorizationAsync(EThirdPartyApplication application, int practitionerPosition, string authObject)
            => await CallAsync<bool?>(nameof(UpdateApplicationAuthorizationAsync), () => RestClient.PUT(Route(application.ToString(), practitionerPosition.ToString(), "Authorization"), JsonConvert.SerializeObject(authObject))) ?? false;

        public async Task<bool> ActivateApplicationAsync(EThirdPartyApplication application, int? practitionerPosition, DateTime? from, DateTime? to, string authObject)
            => await CallAsync<bool?>(nameof(ActivateApplicationAsync), () => RestClient.POST(Route(application.ToString(), "Activation"),
                JsonConvert.SerializeObject(new ThirdPartyActivation { Application = application, PractitionerPosition = practitionerPosition, ActivationPeriodFrom_locale = from, ActivationPeriodTo_locale = to, AuthenticationJsonContainer = authObject, CallerComputerId = CalbeVo.Security.FingerPrint.MachineId }))) ?? false;

        public Task<string> GetApplicationTokenAsync(EThirdPartyApplication application, int practitionerPosition)
            => CallAsync<string>(nameof(GetApplicationTokenAsync), () => RestClient.GET(Route(application.ToString(), practitionerPosition.ToString(), "Token"), "", 10));

        /// <summary>
        /// Reads one quote, identified by the route. The overload below searches with query filters
        /// under the same log name.
        /// </summary>
        public Task<FeedjiDevisResource> GetFeedjiDevisAsync(int practitionerPosition, int patientId, int devisId)
            => CallAsync<FeedjiDevisResource>(nameof(GetFeedjiDevisAsync), () => RestClient.GET(Route("Feedji", "Devis", practitionerPosition.ToString(), patientId.ToString(), devisId.ToString()), "", 10));

        /// <summary>
        /// Filters left null are not sent. pageIndex and pageSize always are, at 0 and 50 by
        /// default.
        /// </summary>
        public Task<List<FeedjiDevisResource>> GetFeedjiDevisAsync(int? practitionerPosition = null, int? patientId = null, DateTime? from_utc = null, DateTime? to_utc = null, int pageIndex = 0, int pageSize = 50)
            => CallAsync<List<FeedjiDevisResource>>(nameof(GetFeedjiDevisAsync), () => RestClient.GET(Route("Feedji", "Devis"),
                Query(("practitionerPosition", practitionerPosition), ("patientId", patientId), ("from_utc", from_utc), ("to_utc", to_utc), ("pageIndex", pageIndex), ("pageSize", pageSize)), 10));

        public Task<FeedjiDevis> AddFeedjiDevisAndSignalAsync(FeedjiDevis devis)
            => CallAsync<FeedjiDevis>(nameof(AddFeedjiDevisAndSignalAsync), () => RestClient.POST(Route("Feedji", "Devis"), JsonConvert.SerializeObject(devis)));

        public async Task<bool> UpdateFeedjiDevisAsync(FeedjiDevis devis)
            => await CallAsync<bool?>(nameof(UpdateFeedjiDevisAsync), () => RestClient.PUT(Route("Feedji", "Devis"), JsonConvert.SerializeObject(devis))) ?? false;

        public Task<FeedjiPatientResource> GetFeedjiPatientAsync(int patientId)
            => CallAsync<FeedjiPatientResource>(nameof(GetFeedjiPatientAsync), () => RestClient.GET(Route("Feedji", "Patient", patientId.ToString()), "", 10));

        public async Task<bool> CreateOrUpdatePatientMutuelleAsync(FeedjiPatient patient)
            => await CallAsync<bool?>(nameof(CreateOrUpdatePatientMutuelleAsync), () => RestClient.PUT(Route("Feedji", "Patient"), JsonConvert.SerializeObject(patient))) ?? false;

        /// <summary>
        /// All documents go out as one JSON array in a single POST. A call with no documents sends
        /// [].
        /// </summary>
        public async Task<bool> RegisterNewDocumentsAsync(params ThirdPartyDocument[] documents)
            => await CallAsync<bool?>(nameof(RegisterNewDocumentsAsync), () => RestClient.POST(Route("Documents"), JsonConvert.SerializeObject(documents))) ?? false;

        public Task<List<ThirdPartyDocument>> GetDocumentsAsync(EThirdPartyApplication? applicationProvider = null, int? patientId = null, int? practitionerPosition = null, EDocumentKind? kind = null, DateTime? Uploaded_from = null)
            => CallAsync<List<ThirdPartyDocument>>(nameof(GetDocumentsAsync), () => RestClient.GET(Route("Documents"),
                Query(("applicationProvider", applicationProvider), ("patientId", patientId), ("practitionerPosition", practitionerPosition), ("kind", kind), ("Uploaded_from", Uploaded_from)), 10));
    }
}
