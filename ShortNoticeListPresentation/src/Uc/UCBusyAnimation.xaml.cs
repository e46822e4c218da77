/*
 * Code-behind for a busy-animation user control; it only loads its XAML layout.
 */
using System.Windows.Controls;
using System.Windows;
using Telerik.Windows.Controls.GridView;
using System.Windows.Markup;
using ShortNoticeList.View;
using Telerik.Windows.Controls;

namespace ShortNoticeList.Uc {
    public partial class UCBusyAnimation : UserControl {
        public UCBusyAnimation() {
            this.InitializeComponent();
        }
    }
}
