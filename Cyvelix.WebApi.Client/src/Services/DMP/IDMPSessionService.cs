using PeltaTro.DMP;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services.DMP
{
    /// <summary>
    /// Ic,s Session service handler
    /// </summary>
    public interface IDMPSessionService : IDisposable
    {
        /// <summary>
        /// During a request, the service sould be able to notfiy where is stands.
        /// The object's type in particular is useful, because calling the sservice thirdparty it may respond difference statuseswith the same call
        /// TypeArg = Discriminator for WatcherCps state.
        /// </summary>
        event EventHandler<WatcherCpsStateResultIC> StatusChanged;
        /// <summary>
        /// Create a session from the ic,s service. 
        /// Insert the card and keeps helping durg requests by maintening the connections.
        /// </summary>
        /// <param name="strPin">The pin code</param>
        /// <param name="nCab">The cabinet index to select</param>
        Task<ResultIC<bool>> Create(string strPin, int nCab);
        /// <summary>
        /// Releases the connection and close the session
        /// </summary>
        Task<ResultIC<bool>> Release();
        /// <summary>
        /// Request the access status of a DMP for an external patient
        /// </summary>
        /// <param name="insc">The patient's INSC</param>
        Task<ResultIC<DMPStatusResultIC>> GetDMPStatus(string insc);
        /// <summary>
        /// Aks a DMP creation for a given patient
        /// </summary>
        Task<ResultIC<bool>> CreateDMP(PeltaTro.DMP.DMPAdministrativeData administrativeData, VitaleData vData);
        /// <summary>
        /// Updates user access regarding treatment or not treatemnt
        /// </summary>
        Task<ResultIC<bool>> UpdateDMPAccess(string insc, PeltaTro.DMP.AuthAction action, bool IsTreatingPrat);
        /// <summary>
        /// Reset patient and practitioner secrets
        /// </summary>
        /// <param name="returnAsUrlFile">If true, returns an object containing URI of the PDF, else an object containing the PDF in base64</param>
        Task<ResultIC<DMPSecretDocumentResultIC>> ResetDMPCreditential(string insc, string email, string mobilePhone, bool returnAsUrlFile = true);
        /// <summary>
        /// Tells typicaly If CreateDMP or Update DMP with set currentIsTreatingPrat = true can be done, Regarding readed CPS's infos.
        /// </summary>
        bool GetAbilityToBeTreatingPrat();
    }
}
