using System.Windows;

namespace CybeNo
{
    /// <summary>
    /// The screen shown while the host starts: the product's name and the action under way.
    /// </summary>
    public partial class CyvelixStartupScreen : Window
    {
        public CyvelixStartupScreen()
        {
            InitializeComponent();
        }

        public string CurrentAction
        {
            get { return txtAction.Text; }
            set { txtAction.Text = value; }
        }
    }
}
