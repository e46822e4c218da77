using System.Windows.Controls;

namespace CalleNix.UserControls
{
    /// <summary>
    /// The insurer search box of WindowSearchAMC, bound to SearchAMCViewModel.
    /// </summary>
    public partial class SearchAMCControl : UserControl
    {
        public SearchAMCControl()
        {
            InitializeComponent();
        }
    }
}
