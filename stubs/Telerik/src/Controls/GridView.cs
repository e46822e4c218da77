// Stand-in for Telerik UI for WPF: grid view (on the WPF DataGrid), its columns and rows, the row
// loaded event, a distinct filter value, and the label.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Telerik.Windows.Controls.GridView;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// The base of the data controls: the grid view's items.
    /// </summary>
    public class DataControl : DataGrid
    {
    }

    public partial class RadGridView : DataControl
    {
        public static readonly DependencyProperty ShowGroupPanelProperty = DependencyProperty.Register(
            "ShowGroupPanel", typeof(bool), typeof(RadGridView), new PropertyMetadata(true));

        public bool ShowGroupPanel
        {
            get { return (bool)GetValue(ShowGroupPanelProperty); }
            set { SetValue(ShowGroupPanelProperty, value); }
        }

        /// <summary>
        /// Raised each time a row is prepared for an item.
        /// </summary>
        public event EventHandler<RowLoadedEventArgs> RowLoaded;

        public RadGridView()
        {
            LoadingRow += (s, e) => RowLoaded?.Invoke(this, new RowLoadedEventArgs(e.Row as GridViewRow, e.Row.Item));
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new GridViewRow();
        }
    }

    public partial class GridViewDataColumn : DataGridTextColumn
    {
        public BindingBase DataMemberBinding
        {
            get { return Binding; }
            set { Binding = value; }
        }
    }

    public class GridViewColumn : DataGridTemplateColumn
    {
    }

    public class Label : System.Windows.Controls.Label
    {
    }

    public static class ParentOfTypeExtensions
    {
        /// <summary>
        /// The nearest ancestor of type T in the visual tree, or null.
        /// </summary>
        public static T ParentOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            DependencyObject parent = element == null ? null : VisualTreeHelper.GetParent(element);
            while (parent != null && !(parent is T))
                parent = VisualTreeHelper.GetParent(parent);
            return parent as T;
        }
    }
}

namespace Telerik.Windows.Controls.GridView
{
    public partial class GridViewRow : DataGridRow
    {
        public bool IsAlternating
        {
            get { return ItemsControl.GetAlternationIndex(this) % 2 == 1; }
        }
    }

    /// <summary>
    /// One value of a column's distinct values filter list.
    /// </summary>
    public class DistinctValueViewModel
    {
        public object RawValue { get; set; }
    }

    public class RowLoadedEventArgs : EventArgs
    {
        public RowLoadedEventArgs(GridViewRow row, object dataElement)
        {
            Row = row;
            DataElement = dataElement;
        }

        public GridViewRow Row { get; private set; }

        public object DataElement { get; private set; }
    }
}
