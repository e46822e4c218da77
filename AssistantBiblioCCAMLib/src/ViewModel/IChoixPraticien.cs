using System.Collections.ObjectModel;
using System.Threading.Tasks;
using AssistantBiblioCCAMLib.Models;

namespace AssistantBiblioCCAMLib.ViewModel
{
    /// <summary>
    /// A practitioner's choice between the procedure that was determined and the matching Cyvelix
    /// procedures.
    /// </summary>
    public interface IChoixPraticien
    {
        #region Booleens Etat et validité
        bool EstActif { get; set; }
        bool DecisionPrise { get; set; }
        bool ChoixValide { get; set; }
        string RaisonNonValidite { get; set; }
        #endregion

        #region Variables de l'acte/solution trouvé
        DecisionViewModel ActeDetermine { get; set; }
        ActeViewModel ActeSelection { get; set; }
        ObservableCollection<CritereViewModel> CriteresActeSelection { get; set; }
        #endregion

        #region Variables de l'actes/solutions de Cyvelix
        ObservableCollection<ActeParamViewModel> ActesCyvelix { get; set; }
        ActeParamViewModel ActeCyvelixSelection { get; set; }
        /// <summary>
        /// Index into ActesCyvelix that should stay in step with ActeCyvelixSelection.
        /// </summary>
        int IndexActeCyvelixSelection { get; set; }
        /// <summary>
        /// Read-only; derived from the Cyvelix procedure list.
        /// </summary>
        int NbActesCyvelix { get; }
        decimal MontantActeCyvelixSelection { get; set; } 
        #endregion

        #region Fonctions
        /// <summary>
        /// Tries to settle the decision from the criteria; ActeCompOnly defaults to false.
        /// </summary>
        Task TryMakeDecisionAsync(bool critActivation, bool ActeCompOnly = false);

        /// <summary>
        /// Lets callers refresh bindings after changing the collection's content.
        /// </summary>
        void RaisePropertyChangedActesCyvelix();
        #endregion
    }
}
