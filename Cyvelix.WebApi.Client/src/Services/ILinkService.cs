using PeltaTro.CaldelixNetModel.ComposedModel;
using PeltaTro.Extensions;
using PeltaTro.Link;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services
{
    public interface ILinkService
    {
        /// <summary>
        /// Get upgrade of id @upgradeId
        /// </summary>
        /// <param name="upgradeId">potential upgrade id</param>
        /// <returns>null if not founded</returns>
        Task<Upgrade> GetUpgradeByIdAsync(int upgradeId); 

        /// <summary>
        /// Returns list of upgrade from host having following date (@upgradeLastApplicationWarningDate, @upgradeMandatoryDate)
        /// </summary>
        /// <returns>null if not founded</returns>
        Task<List<Upgrade>> GetUpgradesInPeriodAsync(DateTime? from, DateTime? to, Guid[] machineIds);

        /// <summary>
        /// Returns a list of upgrade that can be applied based on the version range specified
        /// </summary>
        /// <param name="from">left bound version</param>
        /// <param name="to">right bound version</param>
        /// <returns>null if not founded</returns>
        Task<List<Upgrade>> GetUpgradesByVersionAsync(Version from, Version to, Guid[] machineIds);

        /// <summary>
        /// Running upgrades are those started and not yet closed.
        /// </summary>
        Task<List<Upgrade>> GetRunningUpgradesAsync();
        /// <summary>
        /// Returns the upgrade as stored once started.
        /// </summary>
        Task<Upgrade> StartUpgradeAsync(Upgrade upgrade);
        /// <summary>
        /// An errorCode of zero with no message closes the upgrade as succeeded.
        /// </summary>
        Task<Upgrade> CloseUpgradeAsync(int upgradeId, int errorCode = 0, string errorMessage = null);

        /// <summary>
        /// A diagnostic is fetched per machine id.
        /// </summary>
        Task<Diagnostic> GetDiagnosticAsync(Guid machineId);
        Task<UpgradeNode> AddUpgradeNodeAsync(UpgradeNode node);

        Task<List<HostNode>> GetHostNodesAsync();
        Task<HostNode> GetHostNodeByMachineIdAsync(Guid machineId);


        /// <summary>
        /// Program is fully qualified to avoid a clash with other Program types.
        /// </summary>
        Task<PeltaTro.Link.Program> GetProgramByIdAsync(int programId);

        /// <summary>
        /// Returns empty array if not found
        /// </summary>
        Task<List<PeltaTro.Link.Program>> GetProgramsByNameAsync(string name);

        /// <summary>
        /// Returns the program as registered.
        /// </summary>
        Task<PeltaTro.Link.Program> RegisterNewProgramAsync(PeltaTro.Link.Program program);

        /// <summary>
        /// Returns no result; a failure can only surface as an exception.
        /// </summary>
        Task SendDiagnosticAsync(Diagnostic diagnostic);
    }
}
