using System.Windows.Controls;
using BridgeToolLib.ViewModel;
using CommonServiceLocator;
using SchemaDentaireViewModel = SchemaDentaireVectoriel.ViewModel.SchemaDentaireViewModel;

namespace BridgeToolLib.Controls
{
    /// <summary>
    /// The bridge tool screen, bound to the BridgeToolViewModel the ViewModelLocator gives; its
    /// dental chart to the chart view model the locator registers under "BridgeToolSchemaD".
    /// </summary>
    public partial class ucBridgeTool : UserControl
    {
        public ucBridgeTool()
        {
            InitializeComponent();
            DataContext = new ViewModelLocator().BridgeMain;
            schemaDentaire.DataContext = ServiceLocator.Current.GetInstance<SchemaDentaireViewModel>("BridgeToolSchemaD");
        }
    }
}
