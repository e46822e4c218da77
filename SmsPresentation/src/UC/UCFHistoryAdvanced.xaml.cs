using System.Windows.Controls;

namespace OblaDor.Sms.Presentation.UC
{
    /// <summary>
    /// Advanced history: the messages found by receiver, date filter, status and size.
    /// </summary>
    public partial class UCFHistoryAdvanced : UserControl
    {
        public UCFHistoryAdvanced()
        {
            InitializeComponent();
        }
    }
}
