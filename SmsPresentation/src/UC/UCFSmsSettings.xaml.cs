using System.Linq;
using System.Windows.Controls;
using OblaDor.Sms.Presentation.ViewModel;

namespace OblaDor.Sms.Presentation.UC
{
    /// <summary>
    /// The SMS settings page: the reminder settings and the message models by group.
    /// </summary>
    public partial class UCFSmsSettings : UserControl
    {
        public UCFSmsSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the group of the recall models.
        /// </summary>
        public void ShowRecallModels()
        {
            var recalls = (DataContext as SmsSettingsViewModel)?.Groupments.FirstOrDefault(x => x.Group == EGroupment.RECALLS);
            if (recalls != null)
                recalls.IsSelected = true;
        }
    }
}
