namespace Cyvelix.WebApi.Client.Services
{
	using System.Collections.Generic;
	using System.Threading.Tasks;
	using PeltaTro.CarteVitale;

	/// <summary>
	/// Links patient folders to health-card data by identity fields.
	/// </summary>
	public interface ICarteVitaleService
    {
        /// <summary>
        /// Recherche les entrées en corrélation Dossier / Carte Vitale
        /// </summary>
        Task<List<CarteVitaleDossier>> GetCarteVitaleDossierByDossierIdAsync(int DossierId);

        /// <summary>
        /// Recherche les entrées des liens entre Dossiers CyvelixDE et CarteVitale contenant les 3 infos nom, prénom et date de naissance
        /// </summary>
        Task<List<CarteVitaleDossier>> GetCarteVitaleDossierAsync(string Nom, string Prenom = "", System.DateTime? DateNaissance = null, string NumSS = "");

        /// <summary>
        /// Créé un nouveau lien entre Dossiers CyvelixDE et CarteVitale contenant les 3 infos nom, prénom et date de naissance
        /// </summary>
        Task<CarteVitaleDossier> SaveCarteVitaleDossierAsync(CarteVitaleDossier link);

        /// <summary>
        /// Supprime une entrée des liens entre Dossiers CyvelixDE et CarteVitale contenant les 3 infos nom, prénom et date de naissance a partir de l'id passé en argument
        /// </summary>
        Task<bool> RemoveCarteVitaleDossierAsync(int id);

    }
}
