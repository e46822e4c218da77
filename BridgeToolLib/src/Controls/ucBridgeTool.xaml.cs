using System.Windows.Controls;
using BridgeToolLib.ViewModel;
using CommonServiceLocator;
using SchemaDentaireViewModel = SchemaDentaireVectoriel.ViewModel.SchemaDentaireViewModel;

namespace BridgeToolLib.Controls
{
    /// <summary>
    /// The bridge tool screen, bound to the BridgeToolViewModel the ViewModelLocator gives; its
    /// dental chart to the chart view model the locator registers under "BridgeToolSchemaD" (or,
    /// given another bridge view model, to a chart on that one's context).
    /// </summary>
    public partial class ucBridgeTool : UserControl
    {
        public ucBridgeTool()
        {
            InitializeComponent();
            DataContext = new ViewModelLocator().BridgeMain;
            schemaDentaire.DataContext = ServiceLocator.Current.GetInstance<SchemaDentaireViewModel>("BridgeToolSchemaD");
            // Inside the assistant the tool is given the assistant's bridge view model, on the
            // assistant's context: the chart is then one on that context, where the bridge is sent.
            DataContextChanged += (s, e) =>
            {
                if (e.NewValue is BridgeToolViewModel vm)
                    schemaDentaire.DataContext = new SchemaDentaireViewModel(vm.Context);
            };
        }
    }
}
