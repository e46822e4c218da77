/*
 * A draggable WPF window that hosts the radio assistant control. The constructor builds an
 * AssistantRadioViewModel seeded with the given teeth string and makes it the data context. A
 * left-button press on the window starts a drag move, and the exit button closes it. On closing,
 * the window calls the hosted control's Cleanup.
 */
using System.Windows;
using System.Windows.Input;

namespace AssistCcamLib
{
    /// <summary>
    /// Logique d'interaction pour AssistantActeCCAM.xaml
    /// </summary>
    public partial class AssistantActeCCAM : Window
    {
        public AssistantActeCCAM(string dents)
        {
            InitializeComponent();

            var vm = new ViewModels.AssistantRadioViewModel()
            {
                Dents = dents
            };

            this.DataContext = vm;
        }

        private void RootWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if(e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.ucAssistantRadio.Cleanup();
        }
    }
}
