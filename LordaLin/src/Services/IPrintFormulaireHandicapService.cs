using LordaLin.Model;

namespace LordaLin.Services
{
    /// <summary>
    /// Represente les fonctions de base de l'impression du formulaire handicap
    /// </summary>
    public interface IPrintFormulaireHandicapService
    {
        /// <summary>
        /// Genere un formulaire handicap
        /// </summary>
        /// <param name="formulaire"></param>
        /// <param name="patientId"></param>
        /// <returns></returns>
        bool GenerateFormulaireHandicap(FormulaireHandicap formulaire = null, int patientId = 0);
    }
}
