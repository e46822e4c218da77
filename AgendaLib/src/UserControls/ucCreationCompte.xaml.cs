/*
 * Account-creation panel that hands its two password boxes and the validator state to callers
 * through IPasswordControl, and closes its whole hosting window when cancelled.
 */
using AgendaLib.Helpers;
using System.Windows;
using System.Windows.Controls;

namespace AgendaLib.UserControls
{
    /// <summary>
    /// Logique d'interaction pour ucCreationCompte.xaml
    /// </summary>
    public partial class ucCreationCompte : UserControl, IPasswordControl
    {
        public ucCreationCompte()
        {
            InitializeComponent();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes the window that hosts this control, not just the control itself.
            Window.GetWindow(this).Close();
        }

        #region IPasswordControl
        public string GetConfirmPassword()
        {
            return tbPasswordConf.Password;
        }

        public string GetPassword()
        {
            return tbPassword.Password;
        }

        /// <summary>
        /// Always true, since creating an account always sets a password.
        /// </summary>
        public bool IsChangingPassword()
        {
            return true;
        }

        public bool IsPasswordValidatorIsValid()
        {
            return pwdValidator.IsValid;
        }

        #endregion
    }
}
