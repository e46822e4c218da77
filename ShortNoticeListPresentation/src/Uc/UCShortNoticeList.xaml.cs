/*
 * Code-behind for a WPF user control that registers a bool-to-Visibility converter, then loads its
 * XAML.
 */
using System.Windows.Controls;

namespace ShortNoticeList.Uc
{
    /// <summary>
    /// UCShortNoticeList.xaml の相互作用ロジック
    /// </summary>
    public partial class UCShortNoticeList : UserControl
    {
        public UCShortNoticeList()
        {
            // Registered before InitializeComponent so StaticResource lookups of this key during
            // XAML loading can resolve it.
            Resources.Add("BoolToVisibility", new BooleanToVisibilityConverter());
            InitializeComponent();
        }
    }
}
