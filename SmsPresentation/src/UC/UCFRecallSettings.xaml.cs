/*
 * Code-behind for the recall settings control. On a delete-settings message it shows a yes/no
 * confirmation, and two mouse handlers navigate to the models page and the account page.
 */
using System.Windows.Controls;
using System.Windows.Input;
using OblaDor.Sms.XClient.Service;
using GalaSoft.MvvmLight.Messaging;
using OblaDor.Sms.Presentation.ViewModel;

namespace OblaDor.Sms.Presentation.UC
{
    /// <summary>
    /// Logique d'interaction pour UCFRecallSettings.xaml
    /// </summary>
    public partial class UCFRecallSettings : UserControl
    {
        public UCFRecallSettings()
        {
            InitializeComponent();

            Messenger.Default.Register<OnStartEditSettings>(this, x =>
            {
            });
            Messenger.Default.Register<OnEndEditSettings>(this, x =>
            {
            });
            // The answer goes straight to the ResponseCallback carried by the message, so the
            // message's sender decides what a yes or a no does.
            Messenger.Default.Register<OnDeleteSettings>(this, x =>
            {
                Mailer.AskYesNo(this, new OnAskYesNoEventArgs
                {
                    Question = "Confirmez-vous la suppression de ce point de contact ?",
                    ResponseHandler = x.ResponseCallback
                });
            });
        }

        private void GoToModelSettings(object sender, MouseButtonEventArgs e)
        {
            RouteManager.ToPage(Page.Models, 1);
        }

        private void GoToAccountPage(object sender, MouseButtonEventArgs e)
        {
            RouteManager.ToPage(Page.Account);
        }
    }
}
