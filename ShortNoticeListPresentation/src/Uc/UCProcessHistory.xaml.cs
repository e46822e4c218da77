/*
 * Code-behind for a process-history control; it only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using ShortNoticeList.ViewModel;


namespace ShortNoticeList.Uc {
    public partial class UCProcessHistory : UserControl {
        public UCProcessHistory() {
            this.InitializeComponent();
        }
    }
}
