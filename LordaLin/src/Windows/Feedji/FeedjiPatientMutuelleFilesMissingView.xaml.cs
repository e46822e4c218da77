using System.Windows;

namespace LordaLin.Windows.Feedji
{
    /// <summary>
    /// Notice shown when a quote cannot be sent to Feedji because the patient's insurer documents
    /// are missing.
    /// </summary>
    public partial class FeedjiPatientMutuelleFilesMissingView : Window
    {
        public FeedjiPatientMutuelleFilesMissingView()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
