using PeltaTro.DMP;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services.DMP
{
    /// <summary>
    /// Representes low level service contract on WSICv0. You may prefer used the superior wrapper that is <see cref="IDMPSessionService"/>
    /// This service contract targets weak objects. It actes like a webservice 
    /// Overloads can be done via <see cref="StatusResultIC"/>  according to which action you want to return
    /// </summary>
    public interface IIcService
    {
        /// <summary>
        /// The returned session id is the key for the other calls here, up to CloseSession.
        /// </summary>
        Task<ResultIC<SessionResultIC>> OpenSession();
        Task<ResultIC<StatusResultIC>> CloseSession(string sessionId);
        Task<ResultIC<GetSessionStateResultIC>> GetSessionState(string sessionId);
        /// <summary>
        /// A reader must be found and selected before the CPS card can be read.
        /// </summary>
        Task<ResultIC<CardReadersInfoResultIC>> FindCardReaders(string sessionId);
        Task<ResultIC<StatusResultIC>> SelectCPSCardReader(SelectCardReadersCmdIC parameters);
        Task<ResultIC<ReadCpsCardResultIC>> ReadCPS(ReadCpsCardCmdIC parameters);
        /// <summary>
        /// A DMP connector is created before any DMP call.
        /// </summary>
        Task<ResultIC<DMPCreateConnectorResultIC>> CreateDMPConnector(DMPCreateConnectorCmdIC parameters);
        Task<ResultIC<DMPStatusResultIC>> GetDMPStatus(PeltaTro.DMP.DMPStatusCmdIC parameters);
        Task<ResultIC<StatusResultIC>> CreateDMP(DMPCreateCmdIC parameters);
        Task<ResultIC<StatusResultIC>> UpdateDMPUserAccess(DMPUpdateUserAccessCmdIC parameters);
        /// <summary>
        /// Returns the reset-secret document.
        /// </summary>
        Task<ResultIC<DMPSecretDocumentResultIC>> ResetPatientAccessInfo(DMPResetSecretCmdIC parameters);
    }
}
