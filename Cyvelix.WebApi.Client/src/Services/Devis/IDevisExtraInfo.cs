/*
 * Declares an asynchronous contract to read DevisInfo lists and save one DevisInfo, where every
 * read filter is optional and defaults to null.
 */
using System.Collections.Generic;
using PeltaTro.Devis;


namespace Cyvelix.WebApi.Client.Services.Devis
{
    public interface IDevisExtraInfo
    {
        System.Threading.Tasks.Task<System.Collections.Generic.List<DevisInfo>> GetDevisExtraInfos(int? praticienIndex = null, int? patientID = null, int? devisIndex = null);   
        System.Threading.Tasks.Task<bool> SaveDevisExtrasInfo(DevisInfo extraInfo);
    }
}
