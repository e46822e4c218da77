/*
 * Reads, deletes and saves CarteVitaleDossier records through the REST endpoints under
 * api/CarteVitaleDossier. It uses the Configuration, RestClient and Logger supplied by
 * BaseServiceRoot. The two read methods copy the parsed reply into a new list: a null reply gives
 * an empty list and any exception gives null, so callers can tell "nothing found" from "call
 * failed". There are no explicit guards; any exception raised while building or sending a request
 * is caught, logged with its message only, and turned into null or false.
 */
using CalbeVo.Diagnostic;
using CalbeVo.Extensions;
using CalbeVo.Net;
using PeltaTro.CarteVitale;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace Cyvelix.WebApi.Client.Services
{
    public class CarteVitaleService : BaseServiceRoot , ICarteVitaleService
    {
        /// <summary>
        /// Base path passed first to Combine by every method.
        /// </summary>
        private readonly string API_SERVICE_BASE = "api/CarteVitaleDossier";
        
        public CarteVitaleService(IProxyConfiguration configuration, IRestClient restClient, ILogManager logger)
            : base(configuration, restClient, logger)
        {
            // Every Logger call in this class uses ?., so a null logger is tolerated everywhere.
            Logger?.Info("Construction de CarteVitaleService");
        }

        /// <summary>
        /// Retourne la liste des CarteVitale pour un dossier Cyvelix
        /// </summary>
        /// <param name="DossierId"></param>
        /// <returns> Liste de CarteVitale on null </returns>
        public async Task<List<CarteVitaleDossier>> GetCarteVitaleDossierByDossierIdAsync(int DossierId)
        {
            // Starts empty so that a successful call with no match returns an empty list, not
            // null.
            var Dossiers = new List<CarteVitaleDossier>();
            try
            {
                // GET api/CarteVitaleDossier/{DossierId} with an empty query string; for example,
                // DossierId 7 gives .../api/CarteVitaleDossier/7.
                var Dts = JsonConvert.DeserializeObject<List<CarteVitaleDossier>>(
                    await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, $"{DossierId}")}", string.Empty, 10));
                // A reply that parses to null, such as the JSON text null, is only logged at info
                // level and yields the empty list.
                if (Dts == null)
                {
                    Logger?.Info($"CarteVitaleService - GetCarteVitaleDossierByDossierIdAsync : Aucun lien trouvé");
                }
                else
                {
                    Dts.ForEach(ld =>
                    {
                        Dossiers.Add(ld);
                    });
                }

            }
            catch (Exception e)
            {
                // Only the exception message is logged, not the stack, and null marks the failure.
                Logger?.Error("CarteVitaleService - Echec de GetCarteVitaleDossierByDossierIdAsync", e.Message);
                return null;
            }
            return Dossiers;
        }

        /// <summary>
        /// Retourne la liste des CarteVitale correspondant aux critères
        /// </summary>
        /// <returns> Liste de CarteVitale on null </returns>
        public async Task<List<CarteVitaleDossier>> GetCarteVitaleDossierAsync(string Nom, string Prenom, DateTime? DateNaissance, string NumSS)
        {
            var Dossiers = new List<CarteVitaleDossier>();
            try
            {
                // Each non-blank criterion becomes name=value, and the values are inserted as
                // given. For example, Nom "Durand" plus a birth date of 5 March 1980 gives
                // Nom=Durand&DateNaissance=1980-03-05.
                var conditions = new List<string>();
                
                if(!string.IsNullOrWhiteSpace(Nom))
                {
                    conditions.Add($"Nom={Nom}");
                }
                if (!string.IsNullOrWhiteSpace(Prenom))
                {
                    conditions.Add($"Prenom={Prenom}");
                }
                if (DateNaissance.HasValue)
                {
                    // Only the calendar date is sent; any time part of the DateTime is dropped by
                    // the format.
                    conditions.Add($"DateNaissance={DateNaissance.Value.ToString("yyyy-MM-dd")}");
                }
                if (!string.IsNullOrWhiteSpace(NumSS))
                {
                    conditions.Add($"NumSS={NumSS}");
                }

                // With no criteria, the query string is empty and the bare base path is queried.
                var Dts = JsonConvert.DeserializeObject<List<CarteVitaleDossier>>(
                   await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE)}", string.Join("&",conditions), 10));
                if (Dts == null)
                {
                    Logger?.Info($"CarteVitaleService - GetCarteVitaleDossierAsync : Aucun lien trouvé");
                }
                else
                {
                    Dts.ForEach(ld =>
                    {
                        Dossiers.Add(ld);
                    });
                }

            }
            catch (Exception e)
            {
                Logger?.Error("CarteVitaleService - Echec de GetCarteVitaleDossierAsync", e.Message);
                return null;
            }
            return Dossiers;
        }

        /// <summary>
        /// Supprime une entrée CarteVitale
        /// </summary>
        /// <param name="id"></param>
        /// <returns> True si réussi, false sinon </returns>
        public async Task<bool> RemoveCarteVitaleDossierAsync(int id)
        {
            
            try
            {
                Logger?.Info($"CarteVitaleService - GetAllCarteVitaleDossierAsync : Suppression de l'entrée {id}");
                // The DELETE reply is not inspected, so true only means that no exception was
                // thrown.
                await RestClient.DELETE($"{Configuration.Uri.Combine(API_SERVICE_BASE,$"{id}")}", 10);

                return true;
            }
            catch (Exception e)
            {
                Logger?.Error("CarteVitaleService - Echec de RemoveCarteVitaleDossier", e.Message);
                return false;
            }
            
        }

        /// <summary>
        /// Sauvegarde une entrée CarteVitale
        /// </summary>
        /// <param name="link"></param>
        /// <returns> La CarteVitale sauvegardée ou null </returns>
        public async Task<CarteVitaleDossier> SaveCarteVitaleDossierAsync(CarteVitaleDossier link)
        {
            try
            {
                Logger?.Info($"CarteVitaleService - GetAllCarteVitaleDossierAsync : Sauvegarde");
               // Properties that are null are left out of the JSON body. The server's reply is
               // parsed as the saved entry and returned, or null is returned on failure.
               return JsonConvert.DeserializeObject<CarteVitaleDossier>(
                    await RestClient.POST($"{Configuration.Uri.Combine(API_SERVICE_BASE)}",
                        JsonConvert.SerializeObject(link,
                            new JsonSerializerSettings()
                                {
                                    NullValueHandling = NullValueHandling.Ignore
                                }),
                            10));

            }
            catch (Exception e)
            {
                Logger?.Error("CarteVitaleService - Echec de SaveCarteVitaleDossier", e.Message);
                return null;
            }

        }
    }
}
