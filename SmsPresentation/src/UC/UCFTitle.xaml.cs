/*
 * Code-behind for a title user control; its constructor only loads the XAML layout and adds no
 * behavior.
 */
using OblaDor.Sms.Framework;
using OblaDor.Sms.Presentation.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace OblaDor.Sms.Presentation.UC
{
    /// <summary>
    /// Provides interaction logic for UCFTitle.xaml
    /// </summary>
    public partial class UCFTitle : UserControl
    {
        public UCFTitle()
        {
            InitializeComponent();
        }
    }
}
