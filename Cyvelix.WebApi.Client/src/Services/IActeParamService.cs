/*
 * Reads act parameters for a cabinet: all acts, families, acts by family, by codes or by one
 * Cyvelix code. GetActeContextByDefaultAsync is the one call taking no cabinet.
 */
using PeltaTro.EntitiesV3;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services
{
    public interface IActeParamService
    {

        Task<ParActeContext> GetActeContextByDefaultAsync();

        Task<List<ActeParamV3>> GetActesAsync(int cabinet);

        Task<List<ActeFamilleV3>> GetFamsAsync(int cabinet);

        Task<List<ActeParamV3>> GetActesByFamAsync(int cabinet, string famille);

        Task<List<ActeParamV3>> GetActesByCodesAsync(int cabinet, params string[] codes);


        Task<List<ActeParamV3>> GetActesByCyvelixCodeAsync(int cabinet, string Jcode);

        /// <summary>
        /// Unlike the int cabinet elsewhere, this takes a ushort and returns ActeParam2V3 items.
        /// </summary>
        Task<List<ActeParam2V3>> GetActesParam2ByCyvelixCodesAsync(ushort cabinet, params string[] codes);

    }
}
