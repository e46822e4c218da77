/*
 * Styles grid rows by priority: selected rows first, then contact points in edition mode, and all
 * other rows read-only.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using OblaDor.Sms.Presentation.ViewModel;

namespace OblaDor.Sms.Presentation.UC
{
    public class ParamGridRowStyleSelector : StyleSelector
    {
        public Style EditionModeStyle { get; set; }
        public Style SelectedModeStyle { get; set; }
        public Style ReadOnlyModeStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            // A null item or one of another type leaves this null, which sends the row to the
            // read-only style unless it is selected.
            var recallContactPoint = item as EditableRecallContactPointViewModel;
            var gridViewRow = container as GridViewRow;
            // Checked first so that selection wins over edition mode; a container that is not a
            // grid row skips this test.
            if (gridViewRow != null && gridViewRow.IsSelected)
            {
                return SelectedModeStyle;
            }
            else if (recallContactPoint != null && recallContactPoint.InEditionMode)
            {
                return EditionModeStyle;
            }
            else
            {
                return ReadOnlyModeStyle;
            }
        }
    }
}
