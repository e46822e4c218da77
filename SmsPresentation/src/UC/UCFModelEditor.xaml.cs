using System.Windows.Controls;

namespace OblaDor.Sms.Presentation.UC
{
    /// <summary>
    /// Editor of the message model being edited.
    /// </summary>
    public partial class UCFModelEditor : UserControl
    {
        public UCFModelEditor()
        {
            InitializeComponent();
        }
    }
}
