using System.Windows.Controls;

namespace OblaDor.Sms.Presentation.UC
{
    /// <summary>
    /// The reminders page: the histories of the messages sent.
    /// </summary>
    public partial class UCFActivity : UserControl
    {
        public UCFActivity()
        {
            InitializeComponent();
        }
    }
}
