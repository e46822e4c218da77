using OblaDor.Sms.Framework;
using System.Windows;
using System.Windows.Controls;

namespace OblaDor.Sms.Presentation.UC
{
    /// <summary>
    /// Provides interaction logic for UCFSettings.xaml
    /// </summary>
    public partial class UCFSettings : UserControl
    {
        public UCFSettings()
        {
            // Only builds the XAML tree; the layout is declared in markup.
            InitializeComponent();
        }
    }
}
