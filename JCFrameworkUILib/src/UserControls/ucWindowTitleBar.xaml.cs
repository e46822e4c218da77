using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace JCFrameworkUILib.UserControls
{
    /// <summary>
    /// Title bar of the borderless Cyvelix windows: shows the window title, moves the window when
    /// dragged and raises ExitClick when its close button is pressed.
    /// </summary>
    public partial class ucWindowTitleBar : UserControl
    {
        public event RoutedEventHandler ExitClick;

        public ucWindowTitleBar()
        {
            InitializeComponent();
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            ExitClick?.Invoke(this, e);
        }

        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Window.GetWindow(this)?.DragMove();
        }
    }
}
