using PeltaTro.ThirdParty;
using PeltaTro.ThirdParty.Feedji;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services
{
    public interface IThirdPartyService
    {
        /// <summary>
        /// Determine whether an application is active, or it refutes if the request cannot be performed
        /// </summary>
        /// <param name="application">The application you want the status from</param>
        /// <param name="practitionerPosition">The practitioner</param>
        /// <returns>true,false or null if cannot define</returns>
        Task<bool?> IsApplicationActivAsync(EThirdPartyApplication application, int? practitionerPosition);
        /// <summary>
        /// Updates the authorization object 
        /// </summary>
        /// <param name="application">The application you want to modify</param>
        /// <param name="practitionerPosition">The practitioner</param>
        /// <param name="authObject">The authorization litteral</param>
        /// <returns>true if everything is fine, else false</returns>
        Task<bool> UpdateApplicationAuthorizationAsync(EThirdPartyApplication application, int practitionerPosition, string authObject);
        /// <summary>
        /// Activate an application during a period
        /// </summary>
        /// <param name="application">The application you want to activate</param>
        /// <param name="practitionerPosition">The practitioner</param>
        /// <param name="from">The starting date activation</param>
        /// <param name="to">The last date  activation</param>
        /// <param name="authObject">The authorization object litteral</param>
        /// <returns>true if everything is fine, else false</returns>
        Task<bool> ActivateApplicationAsync(EThirdPartyApplication application, int? practitionerPosition, DateTime? from, DateTime? to, string authObject);
        /// <summary>
        /// Returns the pratitioner's token for a thirdparty application
        /// </summary>
        Task<string> GetApplicationTokenAsync(EThirdPartyApplication application, int practitionerPosition);

        #region FEEDJI
        /// <summary>
        /// A single quote is addressed by practitioner, patient and quote id.
        /// </summary>
        Task<FeedjiDevisResource> GetFeedjiDevisAsync(int practitionerPosition, int patientId, int devisId);
        /// <summary>
        /// Overload can match with same service
        /// </summary>
        Task<List<FeedjiDevisResource>> GetFeedjiDevisAsync(int? practitionerPosition = null, int? patientId = null, DateTime? from_utc = null, DateTime? to_utc = null, int pageIndex = 0, int pageSize = 50);
        /// <summary>
        /// Returns the quote as stored after it is added.
        /// </summary>
        Task<FeedjiDevis> AddFeedjiDevisAndSignalAsync(FeedjiDevis devis);
        Task<bool> UpdateFeedjiDevisAsync(FeedjiDevis devis);
        Task<FeedjiPatientResource> GetFeedjiPatientAsync(int patientId);
        Task<bool> CreateOrUpdatePatientMutuelleAsync(FeedjiPatient patient);
        #endregion

        #region THIRD PARTY DOCUMENTS
        Task<bool> RegisterNewDocumentsAsync(params ThirdPartyDocument[] documents);
        /// <summary>
        /// Every filter is optional; Uploaded_from keeps documents uploaded from that date.
        /// </summary>
        Task<List<ThirdPartyDocument>> GetDocumentsAsync(EThirdPartyApplication? applicationProvider = null, int? patientId = null, int? practitionerPosition = null, EDocumentKind? kind = null, DateTime? Uploaded_from = null);
        #endregion
    }
}
