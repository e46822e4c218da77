// Stand-in for Telerik UI for WPF: the grid view's bound columns and their filtering controls, and
// the distinct values its filter lists show.
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class GridViewBoundColumnBase : GridViewColumn
    {
        public Binding DataMemberBinding { get; set; }
        public GridView.GridViewDataControl DataControl { get; set; }
    }
}

namespace Telerik.Windows.Controls.GridView
{
    public class GridViewDataControl : Control
    {
        public FilterDescriptorCollection FilterDescriptors { get; } = new FilterDescriptorCollection();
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
