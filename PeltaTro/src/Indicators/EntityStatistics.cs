using PeltaTro.EntitiesV3;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.Indicators
{
    /// <summary>
    /// Permet de chercher soit semaine soit mois
    /// </summary>
    public enum ESearchPeriodKind
    {
        /// <summary>
        /// Explicit values, with WEEKLY as the zero default.
        /// </summary>
        WEEKLY = 0,
        MONTHLY = 1
    }

    #region Statistiques visites/rdv

    /// <summary>
    /// Différencie les RDV et les fiches pour les statistiques
    /// </summary> 
    public enum EStatisticsMatter
    {
        /// <summary>
        /// Chooses whether statistics count practice records or appointments; PRACTICE is zero.
        /// </summary>
        PRACTICE = 0,
        APPOINTEMENT = 1
    }
    #endregion
}
