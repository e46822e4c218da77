// Stand-in for Telerik UI for WPF: tool bar, group box, tab control, progress bar, combo box.
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadToolBar : ToolBar
    {
    }

    public class GroupBox : System.Windows.Controls.GroupBox
    {
    }

    public class RadTabControl : TabControl
    {
    }

    public class RadTabItem : TabItem
    {
    }

    public class RadProgressBar : ProgressBar
    {
    }

    public class RadComboBox : ComboBox
    {
    }
}
