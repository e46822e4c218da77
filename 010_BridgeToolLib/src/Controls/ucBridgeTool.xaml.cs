using System.Windows.Controls;
using BridgeToolLib.ViewModel;

namespace BridgeToolLib.Controls
{
    /// <summary>
    /// The bridge tool screen, bound to the BridgeToolViewModel the ViewModelLocator gives.
    /// </summary>
    public partial class ucBridgeTool : UserControl
    {
        public ucBridgeTool()
        {
            InitializeComponent();
            DataContext = new ViewModelLocator().BridgeMain;
        }
    }
}
