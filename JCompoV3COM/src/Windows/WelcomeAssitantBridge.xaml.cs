/*
 * WPF window whose code-behind only loads its XAML layout and closes itself from the exit button.
 */
using System.Windows;

namespace JCompoV3COM
{
    /// <summary>
    /// Presentation of the bridge assistant (JCompoV3Manager.ShowWelcomeAssistantBridge).
    /// </summary>
    public partial class WelcomeAssitantBridge : Window
    {
        public WelcomeAssitantBridge()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Close also makes a pending ShowDialog call return.
        /// </summary>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
