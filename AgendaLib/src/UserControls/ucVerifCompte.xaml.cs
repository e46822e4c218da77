/*
 * Account-check panel that gives callers only the typed password through IPasswordControl. Reading
 * the confirmation or the validator state throws NotSupportedException, so only GetPassword and
 * IsChangingPassword can be called on it.
 */
using AgendaLib.Helpers;
using System;
using System.Windows.Controls;

namespace AgendaLib.UserControls
{
    /// <summary>
    /// Logique d'interaction pour ucVerifCompte.xaml
    /// </summary>
    public partial class ucVerifCompte : UserControl, IPasswordControl
    {
        public ucVerifCompte()
        {
            InitializeComponent();
        }

        #region IPasswordControl
        public string GetConfirmPassword()
        {
            throw new NotSupportedException();
        }

        public string GetPassword()
        {
            return tbPassword.Password;
        }

        public bool IsChangingPassword()
        {
            // Always true, as for account creation.
            return true;
        }

        public bool IsPasswordValidatorIsValid()
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
