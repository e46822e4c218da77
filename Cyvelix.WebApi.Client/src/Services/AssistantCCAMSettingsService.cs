/*
 * Reads and saves the assistant settings against api/AssistantCCAMSettings. Settings are kept per
 * machine, keyed by a Guid, and per practitioner, keyed by an int under the praticien path. The
 * alternatives methods work on DevisAlternatives_json inside the practitioner settings. The save
 * method for alternatives reuses the practitioner get and save methods as a read-modify-write.
 * Every method catches its own exceptions, logs the message, and returns null.
 */
using CalbeVo.Diagnostic;
using CalbeVo.Extensions;
using CalbeVo.Net;
using PeltaTro.AssistantCCAM.Favoris;
using PeltaTro.AssistantCCAM.Settings;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services
{
    public class AssistantCCAMSettingsService : BaseServiceRoot, IAssistantCCAMSettingsService
    {
        private readonly string API_SERVICE_BASE = "api/AssistantCCAMSettings";

        public AssistantCCAMSettingsService(IProxyConfiguration configuration, IRestClient restClient, ILogManager logger)
            : base(configuration, restClient, logger)
        {
            Logger?.Info("Construction de AssistantCCAMSettingsService");
        }

        /// <summary>
        /// GET {machineId}. When the body deserializes to null, the method logs it and returns
        /// null, so null means either that no settings exist or that the call failed.
        /// </summary>
        public async Task<AssistantCCAMSettings> GetAssistantCCAMSettingsAsync(Guid machineId)
        {
            try
            {
                Logger?.Info("Récupération des settings de l'assistant CCAM de poste: " + machineId.ToString());
                AssistantCCAMSettings settings = JsonConvert.DeserializeObject<AssistantCCAMSettings>(
                await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, machineId.ToString())}"
                    , string.Empty
                    , 10
                    , null
                    , "Bearer"));
                if (settings is null)
                {
                    Logger?.Info("Aucun settings trouvé pour le post " + machineId.ToString());
                }

                return settings;
            }
            catch (Exception e)
            {
                Logger?.Error("AssistantCCAMSettingsService - Echec de GetAssistantCCAMSettingsAsync", e.Message);
                return null;
            }
        }

        /// <summary>
        /// GET praticien/{praticienId}. This result feeds both the alternatives read and the
        /// alternatives save below.
        /// </summary>
        public async Task<AssistantCCAMPraticienSettings> GetAssistantCCAMPraticienSettingsAsync(int praticienId)
        {
            try
            {
                Logger?.Info($"Récupération des settings de l'assistant CCAM pour le praticien {praticienId}");
                AssistantCCAMPraticienSettings settings = JsonConvert.DeserializeObject<AssistantCCAMPraticienSettings>(
                await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "praticien", $"{praticienId}")}"
                    , string.Empty
                    , 10
                    , null
                    , "Bearer"));
                if (settings is null)
                {
                    Logger?.Info($"Aucun settings trouvé pour le praticien {praticienId}");
                }

                return settings;
            }
            catch (Exception e)
            {
                Logger?.Error("AssistantCCAMSettingsService - Echec de GetAssistantCCAMPraticienSettingsAsync", e.Message);
                return null;
            }
        }

        /// <summary>
        /// Sends the same request as GetAssistantCCAMPraticienSettingsAsync but returns only
        /// DevisAlternatives_json. The ?. operator turns missing settings into null.
        /// </summary>
        public async Task<string> GetAssistantCCAMPraticienSettings_AlternativesAsync(int praticienId)
        {
            try
            {
                Logger?.Info($"Récupération des settings de l'assistant CCAM pour le praticien {praticienId}");
                AssistantCCAMPraticienSettings settings = JsonConvert.DeserializeObject<AssistantCCAMPraticienSettings>(
                await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "praticien", $"{praticienId}")}"
                    , string.Empty
                    , 10
                    , null
                    , "Bearer"));
                if (settings is null)
                {
                    Logger?.Info($"Aucun settings trouvé pour le praticien {praticienId}");
                }

                return settings?.DevisAlternatives_json;
            }
            catch (Exception e)
            {
                Logger?.Error("AssistantCCAMSettingsService - Echec de GetAssistantCCAMPraticienSettings_AlternativesAsync", e.Message);
                return null;
            }
        }

        /// <summary>
        /// settings.MachineId is read inside the try block, so a null argument throws there, is
        /// caught, and returns null without any request. Null properties are left out of the posted
        /// JSON.
        /// </summary>
        public async Task<AssistantCCAMSettings> SaveAssistantCCAMSettingsAsync(AssistantCCAMSettings settings)
        {
            try
            {
                Logger?.Info("Sauvegarde des settings de l'assistant CCAM de poste: " + settings.MachineId.ToString());
                return JsonConvert.DeserializeObject<AssistantCCAMSettings>(
                    await RestClient.POST($"{Configuration.Uri.Combine(API_SERVICE_BASE)}"
                        , JsonConvert.SerializeObject(settings, new JsonSerializerSettings()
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
                Logger?.Error($"AssistantCCAMSettingsService - Echec de SaveAssistantCCAMSettingsAsync", e.Message);
                return null;
            }
        }

        /// <summary>
        /// Posts to the praticien path. A null argument fails on settings.PraticienId inside the
        /// try block and returns null. The saved object comes from the response body.
        /// </summary>
        public async Task<AssistantCCAMPraticienSettings> SaveAssistantCCAMPraticienSettingsAsync(AssistantCCAMPraticienSettings settings)
        {
            try
            {
                Logger?.Info($"Sauvegarde des settings de l'assistant CCAM pour le praticien {settings.PraticienId}");
                return JsonConvert.DeserializeObject<AssistantCCAMPraticienSettings>(
                    await RestClient.POST($"{Configuration.Uri.Combine(API_SERVICE_BASE, "praticien")}"
                        , JsonConvert.SerializeObject(settings, new JsonSerializerSettings()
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
                Logger?.Error($"AssistantCCAMSettingsService - Echec de SaveAssistantCCAMPraticienSettingsAsync", e.Message);
                return null;
            }
        }

        /// <summary>
        /// Keeps every other practitioner setting by fetching the current object, replacing only
        /// DevisAlternatives_json, and posting the whole object back.
        /// </summary>
        public async Task<AssistantCCAMPraticienSettings> SaveAssistantCCAMPraticienSettings_AlternativesAsync(int praticienId, string alternatives_json)
        {
            try
            {
                var settings = await GetAssistantCCAMPraticienSettingsAsync(praticienId);
                // The get also returns null when its request failed. In that case the save posts a
                // new object that carries only PraticienId and the alternatives.
                if (settings is null)
                {
                    settings = new AssistantCCAMPraticienSettings() { PraticienId = praticienId };
                }
                settings.DevisAlternatives_json = alternatives_json;

                return await SaveAssistantCCAMPraticienSettingsAsync(settings);

            }
            catch (Exception e)
            {
                // Both inner calls already catch and log their own exceptions and return null, so
                // their failures show up here as a null result, not as an exception.
                Logger?.Error($"AssistantCCAMSettingsService - Echec de SaveAssistantCCAMPraticienSettings_AlternativesAsync", e.Message);
                return null;
            }
        }

    }

}
