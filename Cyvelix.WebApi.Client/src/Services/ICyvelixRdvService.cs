/*
 * Declares the asynchronous contract for the Rdv side of the client, grouped by region: process
 * information, per-cabinet options, appointment history, patient records, a mini URL, site and
 * global configuration, and recall URI building. Most writes report success as a bool, while reads
 * return the model or list directly.
 */
using PeltaTro.CaldelixNetModel.ComposedModel;
using PeltaTro.Extensions;
using PeltaTro.CyvelixRdv;
using PeltaTro.Link;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services
{
    public interface ICyvelixRdvService
    {
        #region SERVICE INFO
        Task<ProcessState> GetProcessInformationAsync();
        #endregion SERVICE INFO
        #region OPTIONS
        Task<OptionsRdv> GetOptionsAsync(int idCabinet);
        Task<List<OptionsRdv>> GetAllOptionsAsync();
        Task<bool> SaveOptionsAsync(OptionsRdv option);
        /// <summary>
        /// Save and update are separate calls on the same OptionsRdv type, so callers pick one
        /// depending on whether the options already exist.
        /// </summary>
        Task<bool> UpdateOptionsAsync(OptionsRdv option);
        #endregion OPTIONS
        #region HISTO APT
        Task<List<AppointmentsHisto>> GetHistoriqueAppointementAllAsync();
        /// <summary>
        /// The statut flag is stored alongside the Appointments value in the history entry.
        /// </summary>
        Task<bool> AddHistoriqueAppointementAsync(Appointments apt, bool statut);
        #endregion HISTO APT
        #region PATIENT
        Task<List<Patient>> GetAllPatientNotAsync();
        /// <summary>
        /// Name, first name and birth date all arrive as strings, so the date format is up to the
        /// caller.
        /// </summary>
        Task<bool> IfExistNotAsync(string Nom, string Prenom, string DateDeNaissance);
        Task<bool> AddPatientNotAsync(Patient patient);
        Task<bool> UpdatePatientNotAsync(Patient patient);
        #endregion PATIENTS
        #region MINI URL
        Task<MiniUrl> GetMiniUrlAsync();
        Task<bool> AddMiniUrlAsync(MiniUrl miniUrl);
        /// <summary>
        /// Takes no key, unlike AddMiniUrlAsync, which takes the MiniUrl to store.
        /// </summary>
        Task<bool> DeleteMiniUrlAsync();
        #endregion MINI URL
        #region SITE CONFIGURATION
        Task<SiteConfiguration> GetSiteConfigurationAsync();
        Task<bool> CreateOrUpdateSiteConfigurationAsync(SiteConfiguration siteConfiguration);
        #endregion SITE CONFIGURATION
        #region GLOBAL CONFIGURATION
        /// <summary>
        /// A GlobalConfiguration is looked up by its Category and Code pair.
        /// </summary>
        Task<GlobalConfiguration> GetGlobalConfigurationAsync(string Category, string Code);
        /// <summary>
        /// Unlike the site variant, this returns the resulting GlobalConfiguration instead of a
        /// bool.
        /// </summary>
        Task<GlobalConfiguration> CreateOrUpdateGlobalConfigurationAsync(GlobalConfiguration gConf);
        #endregion GLOBAL CONFIGURATION

        /// <summary>
        /// Builds a URI string from a practitioner position, a patient id, the recall date and a
        /// duration given in minutes.
        /// </summary>
        Task<string> GetRecallUriAsync(int practitionerPosition, int patientId, DateTime recallDate, int duration_min);
    }
}
