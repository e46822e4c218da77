/*
 * Declares asynchronous reads of a licence string and a CabinetDentaireV3 record, each possibly
 * null.
 */
using PeltaTro.EntitiesV3;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services.Cyvelix
{
    public interface ICabinetService
    {
        Task<string?> GetLicenceAsync();

        Task<CabinetDentaireV3?> GetCabinetAsync();
    }
}
