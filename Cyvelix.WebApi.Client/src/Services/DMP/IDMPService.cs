using PeltaTro.DMP;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services.DMP
{
    /// <summary>
    /// This service hides to the client construction of an ic,s session
    /// </summary>
    public interface IDMPService
    {
        /// <summary>
        /// Request the access status of a DMP for an external patient
        /// </summary>
        /// <param name="pin">The practitioner pin code</param>
        /// <param name="insc">The patient's INSC</param>
        /// <param name="nCab">A cabinet index. Works only with >2 accounts</param>
        Task<ResultIC<DMPStatusResultIC>> GetDMPStatus(string pin, string insc, int nCab = 0);
        /// <summary>
        /// Aks a DMP creation for a given patient
        /// </summary>
        Task<ResultIC<bool>> CreateDMP(string pin, PeltaTro.DMP.DMPAdministrativeData administrativeData, PeltaTro.DMP.VitaleData vData, int nCab = 0);
        /// <summary>
        /// Updates user access regarding treatment or not treatemnt
        /// </summary>
        Task<ResultIC<bool>> UpdateDMPAccess(string insc, PeltaTro.DMP.AuthAction action, bool IsTreatingPrat, string pin, int nCab = 0);
        /// <summary>
        /// Reset patient and practitioner secrets
        /// </summary>
        /// <param name="returnAsUrlFile">If true, returns an object containing URI of the PDF, else an object containing the PDF in base64</param>
        Task<ResultIC<DMPSecretDocumentResultIC>> ResetDMPCreditential(string insc, string email, string mobilePhone, bool returnAsUrlFile, string pin, int nCab = 0);
    }
}
