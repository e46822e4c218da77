// Stand-in for Telerik UI for WPF: docking layout (RadDocking, split containers, pane groups, panes).
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadDocking : ContentControl
    {
    }

    public class RadSplitContainer : ItemsControl
    {
    }

    public class RadPaneGroup : TabControl
    {
    }

    public class RadPane : TabItem
    {
    }
}
