/*
 * Sign-in window built on the wizard's CreationCompteViewModel, with the licence and the
 * confirmation flag. It listens on the CONNEXION_WINDOW token: a JCloseMessage closes it with
 * DialogResult set to the message's content, and a JCDialogMessage shows a message box owned by
 * it. Its IPasswordControl members give the view model the typed password.
 */
using System;
using System.Windows;
using AgendaLib.Helpers;
using AgendaLib.ViewModels;
using GalaSoft.MvvmLight.Messaging;
using JCFrameworkUILib.MessageBox;

namespace AgendaLib
{
    /// <summary>
    /// Sign-in of the cabinet's administration account: on success the connection details are
    /// stored and the window closes (after a confirmation when isAckConnexion).
    /// </summary>
    public partial class ConnexionWindow : Window, IPasswordControl
    {
        public ConnexionWindow(string licence, bool isAckConnexion)
        {
            InitializeComponent();
            DataContext = new CreationCompteViewModel { LicenceCyvelix = licence, IsAckConnexionOk = isAckConnexion };
            string target = WindowMessageTarget.CONNEXION_WINDOW.ToString();
            Messenger.Default.Register<JCloseMessage>(this, target, msg =>
            {
                // The close message is acted on only once the window is loaded. DialogResult can
                // be set only on a window opened with ShowDialog.
                if (IsLoaded)
                {
                    DialogResult = msg.Content;
                    Close();
                }
            });
            Messenger.Default.Register<JCDialogMessage>(this, target, msg =>
                msg.ProcessCallback(JCMessageBox.Show(this, msg.Content, msg.Caption, msg.Button, msg.Icon, true)));
            // Unregistering on close drops every token's handler, so later messages no longer
            // reach this window.
            Closed += (s, e) => Messenger.Default.Unregister(this);
        }

        #region IPasswordControl
        public string GetPassword()
        {
            return tbPassword.Password;
        }

        public string GetConfirmPassword()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A plain sign-in: no new password.
        /// </summary>
        public bool IsChangingPassword()
        {
            return false;
        }

        public bool IsPasswordValidatorIsValid()
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
