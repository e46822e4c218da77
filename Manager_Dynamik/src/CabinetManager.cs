/*
 * Resolves the numeric cabinet identifier from a licence string fetched over the web API, and
 * falls back to 1 when the fetch or the parsing throws.
 */
using CalbeVo.Diagnostic;
using System;
using System.Threading.Tasks;

namespace Manager_Dynamik
{
    public class CabinetManager : ICabinetService
    {
        private readonly ILogManager _logger;
        private readonly IUrlService _urlManager;
        public CabinetManager(ILogManager logManager, IUrlService urlService)
        {
            _logger = logManager;
            _urlManager = urlService;
        }
        public async Task<int> GetIdCabinetAsync()
        {
            int idcabinet;
            try
            {
                string licence = await Requeteur.GetLicenceAsync(_urlManager.NameServerWebApi() + "api/Cyvelix/Cabinet/");
                if (licence == null)
                {
                    throw new InvalidOperationException("Echec de la récupération de la licence via webApi");
                }
                _logger?.Info("Lecture de la licence via webapi : " + licence);                                        
                // Takes the second dash-separated segment: "A-42-B" splits to [A, 42, B] and gives
                // 42. A licence with no dash, or with a non-numeric second segment, throws and
                // lands in the catch, which returns 1.
                idcabinet = int.Parse(licence.Split('-')[1]);
            }
            catch (Exception e){
                _logger.Error("Impossible de récupérer l'identifiant du cabinet. On retourne 1", e);
                idcabinet = 1;
            }            
            return idcabinet;
        }
    }
}
