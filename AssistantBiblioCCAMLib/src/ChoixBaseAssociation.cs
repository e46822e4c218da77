/*
 * Holds a list of association search elements given at construction, plus a flag for tooth
 * associations; DentsSource is not set by the constructor and stays null until a caller assigns
 * it.
 */
using System.Collections.Generic;

using AssistantBiblioCCAMLib.ViewModel;

namespace AssistantBiblioCCAMLib
{
    public class ChoixBaseAssociation
    {
        #region Constructeur
        public ChoixBaseAssociation(List<ElementRechercheActe> LAssociations, bool EstAssoDent = false)
        {
            ListeAssociations = LAssociations;

            EstAssociationDent = EstAssoDent;
        }
        #endregion

        #region Proprietes
        public List<ElementRechercheActe> ListeAssociations { get; set; }
        public bool EstAssociationDent { get; set; }
        public List<int> DentsSource { get; set; }
        #endregion
    }
}
