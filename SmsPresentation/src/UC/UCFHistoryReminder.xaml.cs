using System.Windows.Controls;

namespace OblaDor.Sms.Presentation.UC
{
    /// <summary>
    /// History of the appointment reminders: yesterday's, today's and tomorrow's messages.
    /// </summary>
    public partial class UCFHistoryReminder : UserControl
    {
        public UCFHistoryReminder()
        {
            InitializeComponent();
        }
    }
}
