/*
 * Defines the library's data layer. It holds a cached ActeParam list with async refresh, reset and
 * per-code refresh. It also offers synchronous lookups into nomenclature families and acts, and
 * async queries for acts by family, CCAM code, Cyvelix code or graphic code. Further members cover
 * SoinPatient care, FavoriContainer and FavoriGroup storage, patients, 2018 former codes,
 * convention ceilings, assistant settings and patient quotes. Only the nomenclature lookups,
 * CompleteActeParam and the ceiling lookup are synchronous; the rest return tasks.
 */
using PeltaTro.AssistantCCAM.Favoris;
using PeltaTro.AssistantCCAM.Settings;
using PeltaTro.EntitiesV3;
using PeltaTro.ElviMex.AMCPyx;
using Cyvelix.WebApi.Client.Resources;
using PeltaTro.Agreement;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AssistantBiblioCCAMLib.Models;
using AssistantBiblioCCAMLib.ViewModel;

namespace AssistantBiblioCCAMLib.Datas
{
    public interface IDataAccess
    {
        List<AssistantBiblioCCAMLib.Models.ActeParam> DataActes { get; }
        Task<int> RefreshDataAsync();
        void ResetData();
        Task<bool> RefreshDataForCodeAsync(string CodeCyvelix, string CodeCCAM, DateTime dateSoin);

        AssistantCCAMPraticienSettings SettingsCcamPraticien { get; }


        #region Acces nomenclature
        List<Famille> GetFamillesNomenclatures();
        Famille GetFamilleNomenclatureById(int FamilleID);
        List<Acte> GetActesNomenclatures();
        Acte GetActeNomenclatureById(int ActeID);
        /// <summary>
        /// By its signature, the bool reports whether a match exists at dateReference, and acteCCAM
        /// carries that match out.
        /// </summary>
        bool GetActeNomenclatureByCode(string CodeCCAM,DateTime dateReference, out Acte acteCCAM);


        List<ElementRechercheActe> GetNomenclatureRElements(DateTime dateReference);
        #endregion

        #region Actes Param
        /// <summary>
        /// EstNGAP defaults to false, so callers that omit it get the false case.
        /// </summary>
        Task<List<ActeParam>> GetActesFromCodeAsync(string codeCCAM, DateTime dateSoin, bool EstNGAP = false);
        Task<List<ActeFamilleV3>> GetFamillesParamV3Async();
        Task<List<ActeParam>> GetActesParamAsync(string IdFamille, DateTime dateSoin);
        /// <summary>
        /// remember defaults to true, so callers that omit it get the true case.
        /// </summary>
        Task<List<ActeParam>> GetActesFromCyvelixCodeAsync(string code, DateTime dateSoin, bool remember = true);
        /// <summary>
        /// CodeGraphique is a ushort, limiting codes to 0 through 65535, and NGAP defaults to true
        /// here, unlike EstNGAP above.
        /// </summary>
        Task<List<ActeParam>> GetActesFromRepGraphAsync(ushort CodeGraphique, bool NGAP = true);
        #endregion

        void CompleteActeParam(ActeParam act, DateTime dateSoin);

        #region Plan de traitement

        Task<List<SoinPatient>> GetSoinsForDentAsync(int dent);

        Task<List<SoinPatient>> GetSoinsAsync();

        #endregion

        #region Favoris

        Task<List<FavoriGroup>> GetFavoriGroupsAsync();

        Task<List<FavoriContainer>> GetFavorisAsync();

        Task<List<FavoriContainer>> GetLonelyFavorisAsync();

        Task<FavoriContainer> SaveFavoriAsync(FavoriContainer favori);

        Task<FavoriGroup> SaveGroupAsync(FavoriGroup group);

        Task<bool> RemoveFavoriAsync(int favoriId);

        Task<bool> RemoveFavoriGroupAsync(int groupId);
        #endregion

        #region Patient
        Task<PatientV3> GetPatientAsync(int idPatient);
        #endregion

        #region V2018

        Task<List<Agreement2018FormerCode>> GetFormerActesAsync(DateTime formerAt);
        #endregion

        #region plafond conventionnel

        /// <summary>
        /// The ceiling depends on three inputs together: the code, the patient status from
        /// AssistantContext and the care date.
        /// </summary>
        CeilingCcamCode GetPlafondConventionActe(string codeCCAM, AssistantContext.PatientStatus statutPatient, DateTime dateSoin);

        #endregion

        #region AssistantCCAM

        /// <summary>
        /// Settings come in two scopes: one keyed by machine Guid here, and one keyed by
        /// practitioner int id below.
        /// </summary>
        Task<AssistantCCAMSettings> GetAssistantCCAMSettingsAsync(Guid machineId);

        Task<AssistantCCAMSettings> SaveAssistantCCAMSettingsAsync(AssistantCCAMSettings settings);

        Task<AssistantCCAMPraticienSettings> GetAssistantCCAMPraticienSettingsAsync(int praticienId);

        Task<AssistantCCAMPraticienSettings> SaveAssistantCCAMPraticienSettingsAsync(AssistantCCAMPraticienSettings settings);
        #endregion


        List<string> ListeActeCcamFactNonValider { get; }

        #region Devis en cours patient

        /// <summary>
        /// Takes the practitioner position and patient id explicitly, while the overload below
        /// takes no arguments.
        /// </summary>
        Task<List<DevisV3WithExtraInfo>> GetDevisByPatient(int practitionerPosition, int patientId);
        Task<List<DevisV3WithExtraInfo>> GetDevisByPatientContext();


        #endregion



    }
}
