/*
 * Code-behind for a content user control; its constructor only loads the XAML layout, and it holds
 * no state or handlers.
 */
using OblaDor.Sms.Framework;
using OblaDor.Sms.Presentation.Service;
using System.Windows;
using System.Windows.Controls;

namespace OblaDor.Sms.Presentation.UC
{
    /// <summary>
    /// Provides interaction logic for UCFContent.xaml
    /// </summary>
    public partial class UCFContent : UserControl
    {
        public UCFContent()
        {
            
            InitializeComponent();

        }
    }
}
