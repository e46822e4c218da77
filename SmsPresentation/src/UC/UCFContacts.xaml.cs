using System.Windows.Controls;

namespace OblaDor.Sms.Presentation.UC
{
    /// <summary>
    /// The contacts page: the contacts of a group, filtered by the search text.
    /// </summary>
    public partial class UCFContacts : UserControl
    {
        public UCFContacts()
        {
            InitializeComponent();
        }
    }
}
