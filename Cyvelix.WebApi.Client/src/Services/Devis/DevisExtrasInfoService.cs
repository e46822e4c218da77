/*
 * A client for api/DevisInfo. It fetches extra-info records filtered by optional practitioner,
 * patient and quote indexes, and posts a record to save it. Both methods catch exceptions, log
 * them, and report failure only through their return value.
 */
using CalbeVo.Diagnostic;
using CalbeVo.Extensions;
using CalbeVo.Net;
using PeltaTro.Devis;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services.Devis
{
    public class DevisExtrasInfoService : BaseServiceRoot, IDevisExtraInfo
    {
        private readonly string API_SERVICE_BASE_DEVIS = "api/DevisInfo";

        public DevisExtrasInfoService( IProxyConfiguration configuration, IRestClient restClient, ILogManager logger) : base(configuration, restClient, logger)
        {
        }

        /// <summary>
        /// Only non-null filters enter the query. Example: praticienIndex 3 and devisIndex 7 give
        /// "praticienIndex=3&amp;devisIndex=7"; with no filter the query is empty.
        /// </summary>
        public async Task<List<DevisInfo>> GetDevisExtraInfos(int? praticienIndex = null, int? patientID = null, int? devisIndex = null)
        {
            try
            {
                var queryDict = new List<string>();
                if (praticienIndex != null) queryDict.Add($"praticienIndex={praticienIndex}");
                if (patientID != null) queryDict.Add($"patientID={patientID}");
                if (devisIndex != null) queryDict.Add($"devisIndex={devisIndex}");

                var answer = await RestClient.GET( $"{Configuration.Uri.Combine(API_SERVICE_BASE_DEVIS)}", string.Join("&", queryDict), 10);

                var devis = JsonConvert.DeserializeObject<List<DevisInfo>>(answer);

                // A JSON null body gives an empty list while an exception gives null, so callers
                // can tell no data from failure.
                if (devis == null)
                {
                    Logger?.Info($"DevisExtrasInfoService - GetDevisExtraInfos : Aucune informations supplémentaire trouvée");
                    return new List<DevisInfo>();
                }
                return devis;
            }
            catch (Exception e)
            {
                Logger?.Error("DevisExtrasInfoService - Echec GetDevisExtraInfos", e.Message);
                return null;
            }
        }

        public async Task<bool> SaveDevisExtrasInfo(DevisInfo extraInfo)
        {
            try
            {
                Logger?.Info("DevisExtrasInfoService - SaveDevisExtrasInfo : Sauvegarde");

                // Null properties are left out of the body.
                var strJSON = JsonConvert.SerializeObject(extraInfo, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                var answer = await RestClient.POST($"{Configuration.Uri.Combine(API_SERVICE_BASE_DEVIS)}",strJSON);

                // The answer must be a JSON boolean; anything else throws, is logged, and returns
                // false.
                var result = JsonConvert.DeserializeObject<bool>(answer);

                return result;
            }
            catch (Exception e)
            {
                Logger?.Error("DevisExtrasInfoService - Echec SaveDevisExtrasInfo",e.Message);
                return false;
            }
        }
    }
}
