/*
 * Code-behind for the confirmation-settings user control; its constructor only loads the
 * XAML-defined layout, and it adds no logic of its own.
 */
using OblaDor.Sms.Framework;
using OblaDor.Sms.Presentation.Service;
using OblaDor.Sms.Presentation.ViewModel;
using System.Windows;

namespace OblaDor.Sms.Presentation.UC.SmsSettings.ReminderSettings
{
    /// <summary>
    /// Provides interaction logic for UCFConfirmationSettings.xaml
    /// </summary>
    public partial class UCFConfirmationSettings
    {
        public UCFConfirmationSettings()
        {
            InitializeComponent();
        }
    }
}
