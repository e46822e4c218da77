/*
 * Client for the api/AssistantCCAMFavoris endpoints. For one practitioner it lists favorite
 * groups, all favorites, or the favorites under the lonely path. It also saves groups and
 * favorites and deletes either one by id. Each read copies a non-null response into a fresh list,
 * so an empty list means no data came back, while null means an exception was caught. Saves return
 * whatever the response body deserializes to. Deletes return true once the DELETE call finishes
 * without throwing. Every call passes the same trailing arguments, ending in "Bearer", to
 * RestClient, and failures log only the exception message.
 */
using CalbeVo.Diagnostic;
using CalbeVo.Extensions;
using CalbeVo.Net;
using PeltaTro.AssistantCCAM.Favoris;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services
{
    public class AssistantCCAMFavorisService : BaseServiceRoot, IAssistantCCAMService
	{
        private readonly string API_SERVICE_BASE = "api/AssistantCCAMFavoris";

        public AssistantCCAMFavorisService(IProxyConfiguration configuration, IRestClient restClient, ILogManager logger)
            : base(configuration, restClient, logger)
        {
            Logger?.Info("Construction de AssistantCCAMFavorisService");
        }

        /// <summary>
        /// GET {pratId}/groups. The list starts empty, and a response body that deserializes to
        /// null leaves it empty, so the caller gets [] rather than null for "nothing found".
        /// </summary>
        public async Task<List<FavoriGroup>> GetFavoriGroupsAsync(int pratId)
        {
            var favoris = new List<FavoriGroup>();
            try
            {
                Logger?.Info($"Récupération des groupes de favoris du praticien {pratId}");
                var result = JsonConvert.DeserializeObject<List<FavoriGroup>>(
                await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, $"{pratId}", "groups")}"
                    , string.Empty
                    , 10
                    , null
                    , "Bearer"));
                if (result is null)
                {
                    Logger?.Info($"Aucun favori trouvé");
                }
                else
                {
                    // The items are copied into the list created above rather than returning
                    // result itself, so the caller receives a separate list with the same
                    // elements.
                    result.ForEach(f =>
                    {
                        favoris.Add(f);
                    });
                }
            }
            catch (Exception e)
            {
                Logger?.Error("AssistantCCAMService - Echec de GetAllFavorisAsync", e.Message);
                // Returning null instead of the empty list is what tells the caller the call
                // failed, as opposed to finding no data.
                return null;
            }

            return favoris;
        }

        /// <summary>
        /// GET {pratId} with no suffix. The empty-versus-null rules are the same as in
        /// GetFavoriGroupsAsync.
        /// </summary>
        public async Task<List<FavoriContainer>> GetAllFavorisAsync(int pratId)
        {
            var favoris = new List<FavoriContainer>();
            try
            {
                Logger?.Info($"Récupération des favoris du praticien {pratId}");
                var result = JsonConvert.DeserializeObject<List<FavoriContainer>>(
                await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, $"{pratId}")}"
                    , string.Empty
                    , 10
                    , null
                    , "Bearer"));
                if (result is null)
                {
                    Logger?.Info($"Aucun favori trouvé");
                }
                else
                {
                    result.ForEach(f =>
                    {
                        favoris.Add(f);
                    });
                }
            }
            catch (Exception e)
            {
                Logger?.Error("AssistantCCAMService - Echec de GetAllFavorisAsync", e.Message);
                return null;
            }

            return favoris;
        }

        /// <summary>
        /// GET {pratId}/lonely, which the log message describes as favorites without groups. The
        /// copy rules and null-on-exception rules match the other reads.
        /// </summary>
        public async Task<List<FavoriContainer>> GetLonelyFavorisAsync(int pratId)
        {
            var favoris = new List<FavoriContainer>();
            try
            {
                Logger?.Info($"Récupération des favoris (sans groupes) du praticien {pratId}");
                var result = JsonConvert.DeserializeObject<List<FavoriContainer>>(
                await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, $"{pratId}", "lonely")}"
                    , string.Empty
                    , 10
                    , null
                    , "Bearer"));
                if (result is null)
                {
                    Logger?.Info($"Aucun favori trouvé");
                }
                else
                {
                    result.ForEach(f =>
                    {
                        favoris.Add(f);
                    });
                }
            }
            catch (Exception e)
            {
                Logger?.Error("AssistantCCAMService - Echec de GetLonelyFavorisAsync", e.Message);
                return null;
            }

            return favoris;
        }

        /// <summary>
        /// POSTs the group to the groups path with null properties omitted, then returns the
        /// response deserialized as a FavoriGroup. Null means an exception was caught, or that the
        /// body itself deserialized to null.
        /// </summary>
        public async Task<FavoriGroup> SaveGroup(FavoriGroup group)
        {
            try
            {
                Logger?.Info($"Sauvegarde du groupe de favoris");
                return JsonConvert.DeserializeObject<FavoriGroup>(
                    await RestClient.POST($"{Configuration.Uri.Combine(API_SERVICE_BASE, "groups")}"
                        , JsonConvert.SerializeObject(group, new JsonSerializerSettings()
                            {
                                NullValueHandling = NullValueHandling.Ignore
                            }
                        )
                        , 10
                        , null
                        , "Bearer"));

            }
            catch (Exception e)
            {
                Logger?.Error($"AssistantCCAMService - Echec de SaveGroup", e.Message);
                return null;
            }
        }

        /// <summary>
        /// Same as SaveGroup, but it posts to the bare base path and deserializes the response as a
        /// FavoriContainer.
        /// </summary>
        public async Task<FavoriContainer> SaveFavori(FavoriContainer favori)
        {
            try
            {
                Logger?.Info($"Sauvegarde du favoris");
                return JsonConvert.DeserializeObject<FavoriContainer>(
                    await RestClient.POST($"{Configuration.Uri.Combine(API_SERVICE_BASE)}"
                        , JsonConvert.SerializeObject(favori, new JsonSerializerSettings()
                            {
                                NullValueHandling = NullValueHandling.Ignore
                            }
                        )
                        , 10
                        , null
                        , "Bearer"));

            }
            catch (Exception e)
            {
                Logger?.Error($"AssistantCCAMService - Echec de SaveFavori", e.Message);
                return null;
            }
        }

        /// <summary>
        /// DELETE groups/{groupId}. The response is never inspected, so true only means the call
        /// did not throw.
        /// </summary>
        public async Task<bool> RemoveGroup(int groupId)
        {
            try
            {
                Logger?.Info($"Sauvegarde du groupe de favoris");
                await RestClient.DELETE($"{Configuration.Uri.Combine(API_SERVICE_BASE, "groups", $"{groupId}")}"
                    , 10
                    , null
                    , "Bearer");
                return true;
            }
            catch (Exception e)
            {
                Logger?.Error($"AssistantCCAMService - Echec de RemoveGroup", e.Message);
                return false;
            }
        }

        /// <summary>
        /// DELETE {favoriId} at the base path. This has the same URL shape as GetAllFavorisAsync's
        /// {pratId}, and only the HTTP verb and the meaning of the number differ.
        /// </summary>
        public async Task<bool> RemoveFavori(int favoriId)
        {
            try
            {
                Logger?.Info($"Suppression du favoris");
                await RestClient.DELETE($"{Configuration.Uri.Combine(API_SERVICE_BASE, $"{favoriId}")}"
                    , 10
                    , null
                    , "Bearer");
                return true;
            }
            catch (Exception e)
            {
                Logger?.Error($"AssistantCCAMService - Echec de RemoveFavori", e.Message);
                return false;
            }
        }
    }
}
