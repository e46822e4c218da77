/*
 * One of the proposition slots of a devis schema. It holds a number, a title and three flags
 * (selected, selectable, has actes), each of which raises PropertyChanged when it changes. Nom is
 * derived from the number.
 */
namespace AssistantBiblioCCAMLib.ViewModel
{
    public class PropositionDevisElement : GalaSoft.MvvmLight.ViewModelBase
    {
        private bool _IsSelected;
        private bool _PropoSelectionnable;
        private bool _HasActes;

        public int Numero { get; set; }
        /// <summary>
        /// Example: Numero 3 gives Nom "3". Numero is a plain auto-property, so changing it raises
        /// no change notification for Nom.
        /// </summary>
        public virtual string Nom
        {
            get
            {
                return Numero.ToString();
            }
        }

        /// <summary>
        /// Starts as an empty string, but SchemaDentaireDevisElement can set it to null when the
        /// slot has no matching proposition.
        /// </summary>
        private string _titre = "";
        public string Titre
        {
            get { return _titre; }
            set { Set<string>(ref _titre, value); }
        }

        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                Set<bool>(ref _IsSelected, value);
            }
        }

        public bool PropoSelectionnable
        {
            get
            {
                return _PropoSelectionnable;
            }
            set
            {
                Set<bool>(ref _PropoSelectionnable, value);
            }
        }

        public bool HasActes
        {
            get
            {
                return _HasActes;
            }
            set
            {
                Set<bool>(ref _HasActes, value);
            }
        }


    }
}
