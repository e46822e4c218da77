using System.Windows;

namespace QMedicalLib.Windows
{
    /// <summary>
    /// Asks the hepatic insufficiency level or the renal values (creatinine, clearance) of the
    /// patient, on the questionnaire's view model; OK closes it with true.
    /// </summary>
    public partial class QMedicalMessageWindows : Window
    {
        public QMedicalMessageWindows()
        {
            InitializeComponent();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
