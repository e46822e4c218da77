/*
 * Code-behind for the splash screen window, which only builds its XAML content and applies the
 * shared font style.
 */
using System.Windows;

namespace OblaDor.Sms.Presentation.Views
{
    /// <summary>Logique d'interaction pour SplashScreenView.xaml</summary>
    public partial class SplashScreenView : Window
    {
        public SplashScreenView()
        {
            InitializeComponent();
            Style = StyleManager.Resources["AppFontStyle"] as Style;
        }
    }
}
