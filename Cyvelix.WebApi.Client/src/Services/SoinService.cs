using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Threading.Tasks;
using CalbeVo.Net;
using CalbeVo.Extensions;
using System.IO;

namespace Cyvelix.WebApi.Client.Services
{

    /// <summary>
    /// Service d'accès aux soins
    /// </summary>
    public class SoinService : BaseServiceRoot, ISoinService
    {
        /// <summary>
        /// Point d'accès du service
        /// </summary>
        private readonly string API_SERVICE_BASE = "api/cyvelix/soins";

        /// <summary>
        /// Soins d'un patient
        /// </summary>
        private List<SoinV3> soins;

        /// <summary>
        /// Service d'accès aux soins d'un patient
        /// </summary>
        public SoinService(IProxyConfiguration configuration, IRestClient restClient, ILogManager manager) : base(configuration, restClient, manager)
        {
            this.Logger.Info("Construction de SoinService");
        }

        /// <summary>
        /// Lecture des soins
        /// </summary>
        /// <param name="id">Identifiant du patient</param>
        /// <returns>Liste des soins</returns>
        public async Task<List<SoinV3>> GetAllAsync(int id)
        {
            // Reset before the call; if ReadSoinsAsync returns null without throwing, null
            // is what the caller gets.
            this.soins = new List<SoinV3>();
            try
            {
                this.Logger.Info($"Lecture des soins du patient {id}");
                // Récupération des soins avec la méthode privée
                List<SoinV3> patientsSoins = await this.ReadSoinsAsync($"{id}");
                // Vérification con ne récupère pas null
                if (patientsSoins != null)
                {
                    return patientsSoins;
                }

            }
            catch (System.Exception exc)
            {
                // Réponse KO car exception (du genre problème connexion internet, etc)
                this.Logger.Error($"Echec de {nameof(GetAllAsync)} ", exc.Message);
                // An exception yields null, while an absent result yields an empty list, so
                // callers can tell a failure from no treatments.
                return null;
            }
            return null; // Retourne null
        }

        /// <summary>
        /// Lecture des soins d'une dent
        /// </summary>
        /// <param name="id">Identifiant du patient</param>
        /// <param name="dent">Numéro de la dent</param>
        /// <returns>Liste des soins</returns>
        public async Task<List<SoinV3>> GetSoinsDentAsync(int id, int dent)
        {            
            try
            {
                this.Logger.Info($"Lecture des soins du patient {id}, pour la dent {dent}");
                // Préparation du chemin
                string path = Path.Combine($"{id}", $"{dent}");
                // Récupération du tableau de soins avec la méthode privée
                List<SoinV3> dentSoins = await this.ReadSoinsAsync(path);
                // Vérification que l'on ne récupère pas null
                if (dentSoins != null)
                {
                    return dentSoins;
                }
            }
            catch (System.Exception exc)
            {
                // Réponse KO car exception (du genre problème connexion internet, etc)
                this.Logger.Error($"Echec de {nameof(GetSoinsDentAsync)} ", exc.Message);
            }
            // Unlike GetAllAsync, every failure and a null read both end as null here.
            return null; // Retourne null
        }

        /// <summary>
        /// Méthode privée
        /// </summary>
        /// <param name="path">Chemin relatif pour la lecture des soins</param>
        /// <returns>Liste des soins</returns>
        private async Task<List<SoinV3>> ReadSoinsAsync(string path)
        {
            // Each read builds its own list, so concurrent calls on one instance
            // do not share results.
            List<SoinV3> soins = new List<SoinV3>();
            try
            {
                // Jeton d'accès
                string token = await this.TokenService.GetWebApiFullAccessTokenAsync();
                // Appel
                List<SoinV3> listeSoins = JsonConvert.DeserializeObject<List<SoinV3>>(await this.RestClient.GET($"{this.Configuration.Uri.Combine(API_SERVICE_BASE, path)}", string.Empty, 20, token));
                // S'il n'y a aucun soins
                if (listeSoins == null)
                {
                    this.Logger.Info($"Aucun soin trouvé");
                    // A JSON null body is reported as an empty list, not null.
                    return soins;
                }
                // Il y a des soins
                listeSoins.ForEach(s => soins.Add(s));
            }
            catch (System.Exception exc)
            {
                // Réponse KO car exception
                this.Logger.Error(@"Echec de la lecture des soins du patient ", exc.Message);
                // Errors are logged and swallowed; null is the only failure signal to the callers.
                return null; // Retourne null
            }
            return soins; // Retourne les soins
        }

    }
}
