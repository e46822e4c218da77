/*
 * Contract for reading and writing four boolean assistant settings, each a get and set property.
 */
using AssistantBiblioCCAMLib.ViewModel;

namespace AssistantBiblioCCAMLib.ViewModel
{
    public interface IAssistantSettingsAccessService
    {
        bool ConserveSelectionDents { get; set; }

        bool AjoutDemultiplicateActe { get; set; }

        bool SelectionDentsCumulative { get; set; }

        bool InsertionAutomatique { get; set; }
    }
}
