using System.Windows.Controls;

namespace OblaDor.Sms.Presentation.UC
{
    /// <summary>
    /// History of the invitations: yesterday's, today's and tomorrow's.
    /// </summary>
    public partial class UCFHistoryInvitation : UserControl
    {
        public UCFHistoryInvitation()
        {
            InitializeComponent();
        }
    }
}
