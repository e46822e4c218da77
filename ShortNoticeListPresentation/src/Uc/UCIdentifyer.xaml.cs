/*
 * Code-behind for an identifier control; it only loads its layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace ShortNoticeList.Uc {
    public partial class UCIdentifyer : UserControl {

        public UCIdentifyer() {
            this.InitializeComponent();
        }

    }
}
