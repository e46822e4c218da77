using System.Windows;
using CommonServiceLocator;
using ShortNoticeList.ViewModel;

namespace ShortNoticeList.Presentation.UserControls
{
    /// <summary>
    /// The about box opened from the footer link, on the locator's AboutViewModel.
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
            DataContext = ServiceLocator.Current.GetInstance<AboutViewModel>();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
