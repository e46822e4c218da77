using System.Windows;
using AgendaLib.Helpers;
using AgendaLib.ViewModels;
using GalaSoft.MvvmLight.Messaging;
using JCFrameworkUILib.MessageBox;

namespace AgendaLib
{
    /// <summary>
    /// The account creation wizard of a licence: cabinet account, sign-in with it, practitioner
    /// and assistant accounts, end. The view model moves it on with NEXT_PAGE and END_WIZARD.
    /// </summary>
    public partial class CreationCompteWizard : Window
    {
        public CreationCompteWizard(string licence)
        {
            InitializeComponent();
            DataContext = new CreationCompteViewModel { LicenceCyvelix = licence };
            string target = WindowMessageTarget.CREATE_ACCOUNT.ToString();
            Messenger.Default.Register<GenericMessage<string>>(this, target, msg =>
            {
                if (msg.Content == "NEXT_PAGE" && tabPages.SelectedIndex < tabPages.Items.Count - 1)
                    tabPages.SelectedIndex++;
                else if (msg.Content == "END_WIZARD")
                    tabPages.SelectedIndex = tabPages.Items.Count - 1;
            });
            Messenger.Default.Register<JCDialogMessage>(this, target, ShowDialogMessage);
            Messenger.Default.Register<JCDialogMessage>(this, WindowMessageTarget.CONNEXION_WINDOW.ToString(), ShowDialogMessage);
            Closed += (s, e) => Messenger.Default.Unregister(this);
        }

        private void ShowDialogMessage(JCDialogMessage msg)
        {
            msg.ProcessCallback(JCMessageBox.Show(this, msg.Content, msg.Caption, msg.Button, msg.Icon, true));
        }
    }
}
