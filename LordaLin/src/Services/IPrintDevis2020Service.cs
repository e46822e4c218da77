using LordaLin.ViewModel;

namespace LordaLin.Services
{
    /// <summary>
    /// Represente les fonctions de base de l'impression des devis 2020
    /// </summary>
    public interface IPrintDevis2020Service
    {
        /// <summary>
        /// Genere un Devis 2020
        /// </summary>
        /// <param name="devis"></param>
        /// <param name="propositionId"></param>
        /// <param name="patientId"></param>
        /// <param name="numDevis"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        bool GenerateDevis2020(Devis2020 devis = null, int propositionId = 1, int patientId = 0, int numDevis = 0, string name = null);

    }
}
