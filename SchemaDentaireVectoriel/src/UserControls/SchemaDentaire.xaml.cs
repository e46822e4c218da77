using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SchemaDentaireVectoriel.Model;
using SchemaDentaireVectoriel.ViewModel;
using SchemaDentaireZoneSelector;

namespace SchemaDentaireVectoriel.UserControls
{
    /// <summary>
    /// The dental chart view: a click on a tooth adds it to or removes it from the selection, a
    /// zone of the zone selector selects its teeth, through the SchemaDentaireViewModel it is
    /// bound to.
    /// </summary>
    public partial class SchemaDentaire : UserControl
    {
        public SchemaDentaire()
        {
            InitializeComponent();
        }

        public void ClosePopupZoneSelector()
        {
            PopupZoneSelector.IsOpen = false;
        }

        private void Dent_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is SchemaDentaireViewModel vm && (sender as FrameworkElement)?.DataContext is Dent dent)
                vm.DentsSelectionAjoutSuppCommand.Execute(new List<object> { dent });
        }

        private void Zone_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is SchemaDentaireViewModel vm && Enum.TryParse((sender as Button)?.Tag as string, out SDZoneSelector.Zone zone))
                vm.ZoneSelectionnee = zone;
            ClosePopupZoneSelector();
        }
    }
}
