/*
 * Gives IPasswordControl callers the contents of the two password boxes and the validator's state.
 * IsChangingPassword always returns true, so callers always treat this page as setting a password.
 */
using AgendaLib.Helpers;
using System.Windows;
using System.Windows.Controls;

namespace AgendaLib.UserControls
{

    public partial class ucAddDefaultAccountPage : UserControl, IPasswordControl
    {

        public ucAddDefaultAccountPage()
        {
            InitializeComponent();
        }

        public string GetConfirmPassword()
        {
            return tbPasswordConf.Password;
        }

        public string GetPassword()
        {
            return tbPassword.Password;
        }

        public bool IsChangingPassword()
        {
            return true;
        }

        public bool IsPasswordValidatorIsValid()
        {
            return pwdValidator.IsValid;
        }
    }
}
