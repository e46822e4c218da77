using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using OblaDor.Sms.Presentation.ViewModel;

namespace OblaDor.Sms.Presentation.UC
{
    /// <summary>
    /// Interaction logic for UCFRecallPage.xaml
    /// </summary>
    public partial class UCFRecallPage : UserControl
    {
        public UCFRecallPage()
        {
            InitializeComponent();

            // Registered with "UCFRecallPage" as its recipient and no token, so the messages sent
            // without a token switch to the details tab.
            Messenger.Default.Register<OnShowDetailsByMonth>("UCFRecallPage", x =>
            {
                recallTabControl.SelectedIndex = 1;
            });
        }

        private void UCFRecallAdvanced_ShowSettings(object sender, RoutedEventArgs e)
        {
            // Tab index 2 is the settings tab; the indices must follow the tab order in the XAML.
            recallTabControl.SelectedIndex = 2;
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the inner content height in step with the control's actual height.
            recallMain.Height = e.NewSize.Height;
        }
    }
}
