/*
 * In-memory IThirdPartyService for design use: most methods wait one second to mimic a network
 * call, then answer from a private list of activations or return an empty or fixed result.
 * Activation adds an entry, and the token, active-state and authorization-update calls find
 * entries by application and exact practitioner position. Devis, patient and document calls store
 * nothing. State lives only in this instance.
 */
using PeltaTro;
using PeltaTro.ThirdParty;
using PeltaTro.ThirdParty.Feedji;
using Cyvelix.WebApi.Client.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Design
{
    public class DesignThirdPartyApplication : IThirdPartyService
    {
        /// <summary>
        /// Lookups take the first matching entry, so insertion order decides which one wins when
        /// several match.
        /// </summary>
        List<ThirdPartyActivation> Activations = new List<ThirdPartyActivation>();

        public async Task<bool> ActivateApplicationAsync(EThirdPartyApplication application, int? practitionerPosition, DateTime? from, DateTime? to, string authObject)
        {

            await Task.Delay(1000);

            // An existing entry with no practitioner position blocks every later activation of the
            // same application; one with a position blocks only that position. Example: after
            // (app, null), a call for position 3 returns false; after (app, 3), another call for 3
            // fails but calls for null or 4 succeed.
            if (!Activations.Any(x => x.Application == application && (x.PractitionerPosition == null || x.PractitionerPosition == practitionerPosition)))
            {
                Activations.Add(new ThirdPartyActivation()
                {
                    Application = application,
                    PractitionerPosition = practitionerPosition,
                    ActivationPeriodFrom_locale = from,
                    ActivationPeriodTo_locale = to,
                    AuthenticationJsonContainer = authObject
                });
                return true;
            }
            else
                return false;
        }

        public async Task<FeedjiDevis> AddFeedjiDevisAndSignalAsync(FeedjiDevis devis)
        {
            await Task.Delay(1000);

            return null;
        }

        public async Task<bool> CreateOrUpdatePatientMutuelleAsync(FeedjiPatient patient)
        {
            await Task.Delay(1000);

            return false;
        }

        public async Task<string> GetApplicationTokenAsync(EThirdPartyApplication application, int practitionerPosition)
        {
            await Task.Delay(1000);

            // The match on position is exact, so an activation stored with a null position is
            // never returned here.
            return Activations.FirstOrDefault(x => x.Application == application && x.PractitionerPosition == practitionerPosition)?.AuthenticationJsonContainer;
        }

        public async Task<List<string>> GetDocumentsAsync(EThirdPartyApplication? applicationProvider = null, int? patientId = null, int? practitionerPosition = null, EDocumentKind? kind = null, DateTime? Uploaded_from = null)
        {
            await Task.Delay(1000);

            return new List<string>();
        }

        /// <summary>
        /// The interface's GetDocumentsAsync maps here and returns an empty ThirdPartyDocument list
        /// at once, with no delay; the public overload above, returning strings, is reached only
        /// through the class type.
        /// </summary>
        Task<List<ThirdPartyDocument>> IThirdPartyService.GetDocumentsAsync(EThirdPartyApplication? applicationProvider, int? patientId, int? practitionerPosition, EDocumentKind? kind, DateTime? Uploaded_from)
        {
            return Task.FromResult(new List<ThirdPartyDocument>());
        }

        public async Task<FeedjiDevisResource> GetFeedjiDevisAsync(int practitionerPosition, int patientId, int devisId)
        {
            await Task.Delay(1000);

            return null;
        }

        /// <summary>
        /// The filter and paging arguments are ignored.
        /// </summary>
        public async Task<List<FeedjiDevisResource>> GetFeedjiDevisAsync(int? practitionerPosition = null, int? patientId = null, DateTime? from_utc = null, DateTime? to_utc = null, int pageIndex = 0, int pageSize = 50)
        {
            await Task.Delay(1000);

            return new List<FeedjiDevisResource>();
        }

        public async Task<FeedjiPatientResource> GetFeedjiPatientAsync(int patientId)
        {
            await Task.Delay(1000);

            return null;
        }

        public async Task<bool?> IsApplicationActivAsync(EThirdPartyApplication application, int? practitionerPosition)
        {
            await Task.Delay(1000);

            var act = Activations.FirstOrDefault(x => x.Application == application && x.PractitionerPosition == practitionerPosition);

            // An entry with no end date stays active; otherwise it is active only while its end is
            // later than local now. The start date is not checked, and an unknown activation gives
            // false, never null.
            return act != null && (act.ActivationPeriodTo_locale == null || act.ActivationPeriodTo_locale > DateTime.Now);
        }

        public async Task<bool> RegisterNewDocumentsAsync(params ThirdPartyDocument[] documents)
        {
            await Task.Delay(1000);

            // The documents are not kept, so GetDocumentsAsync never returns them.
            return true;
        }

        public async Task<bool> UpdateApplicationAuthorizationAsync(EThirdPartyApplication application, int practitionerPosition, string authObject)
        {
            await Task.Delay(1000);

            var act = Activations.FirstOrDefault(x => x.Application == application && x.PractitionerPosition == practitionerPosition);
            // This is the same activity rule as IsApplicationActivAsync: an unknown or expired
            // activation leaves the stored token unchanged and returns false.
            if (act != null && (act.ActivationPeriodTo_locale == null || act.ActivationPeriodTo_locale > DateTime.Now))
            {
                act.AuthenticationJsonContainer = authObject;
                return true;
            }
            else
                return false;
        }

        public async Task<bool> UpdateFeedjiDevisAsync(FeedjiDevis devis)
        {
            await Task.Delay(1000);

            return false;
        }
    }
}
