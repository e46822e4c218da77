// Stand-in for Telerik UI for WPF: the grid view's columns, rows, column filtering controls and
// the distinct values its filter lists show.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class GridViewColumn : FrameworkContentElement
    {
        public GridView.GridViewDataControl DataControl { get; set; }
    }

    public class GridViewBoundColumnBase : GridViewColumn
    {
        public Binding DataMemberBinding { get; set; }
    }
}

namespace Telerik.Windows.Controls.GridView
{
    public class GridViewDataControl : Control
    {
        public FilterDescriptorCollection FilterDescriptors { get; } = new FilterDescriptorCollection();
    }

    public class GridViewRow : ContentControl
    {
        public object Item => DataContext;
        public bool IsSelected { get; set; }
    }

    public interface IFilteringControl
    {
        void Prepare(GridViewColumn column);
        bool IsActive { get; set; }
    }

    public class DistinctValueViewModel
    {
        public object RawValue { get; set; }
    }
}
