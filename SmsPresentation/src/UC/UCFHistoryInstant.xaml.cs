using System.Windows.Controls;

namespace OblaDor.Sms.Presentation.UC
{
    /// <summary>
    /// History of today's instant messages: this morning's and this afternoon's.
    /// </summary>
    public partial class UCFHistoryInstant : UserControl
    {
        public UCFHistoryInstant()
        {
            InitializeComponent();
        }
    }
}
