namespace Cyvelix.WebApi.Client.Services
{
    using System.Threading.Tasks;
    using PeltaTro.EntitiesV3;

    /// <summary>
    /// Account details for the practice.
    /// </summary>
    public interface ICabinetDetailsService
    {
        Task<CabinetDetails> GetAsync();

		/// <summary>
		/// Récupère le token  de l'utilisateur, en le créant si nécessaire
		///  </summary>
		Task<CabinetDetails> GetWithEnsureTokenAsync();

        /// <summary>
        /// dontForget defaults to false.
        /// </summary>
        Task CreateOrResetAsync(string login, string password, bool dontForget = false);
    }
}
