/*
 * Reads and saves assistant settings at two levels, per machine and per practitioner. Practitioner
 * alternatives also travel on their own as a JSON string.
 */
namespace Cyvelix.WebApi.Client.Services
{
    using System;
    using System.Threading.Tasks;
    using PeltaTro.AssistantCCAM.Settings;

    public interface IAssistantCCAMSettingsService
    {
        Task<AssistantCCAMSettings> GetAssistantCCAMSettingsAsync(Guid machineId);

        Task<AssistantCCAMSettings> SaveAssistantCCAMSettingsAsync(AssistantCCAMSettings settings);

        Task<AssistantCCAMPraticienSettings> GetAssistantCCAMPraticienSettingsAsync(int praticienId);

        Task<string> GetAssistantCCAMPraticienSettings_AlternativesAsync(int praticienId);

        Task<AssistantCCAMPraticienSettings> SaveAssistantCCAMPraticienSettingsAsync(AssistantCCAMPraticienSettings settings);

        /// <summary>
        /// Saves alternatives from a raw JSON string for one practitioner, yet returns the whole
        /// practitioner settings object.
        /// </summary>
        Task<AssistantCCAMPraticienSettings> SaveAssistantCCAMPraticienSettings_AlternativesAsync(int praticienId, string alternatives_json);
    }
}
