/*
 * Lists installed bridges, sends a patient to one, and checks or launches shortcuts by path;
 * bridgeKey is optional when sending a patient.
 */
namespace Cyvelix.WebApi.Client.Services
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using PeltaTro.Link;

    public interface IBridgesService
    {
        Task<bool> SendPatient2BridgeAsync(uint patientId, string bridgeKey = null);
        Task<List<BridgeInfo>> GetInstalledBridgesInfo();

        Task<List<BridgeInfo>> IsShorcutImage(string path);
        
        Task<bool> LaunchShorcut(string bridgeKey, string strPath);
    }
}
