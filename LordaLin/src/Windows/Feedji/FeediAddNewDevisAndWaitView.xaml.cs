/*
 * Waiting window that closes itself when an OnAddNewDevisCompletedEventArgs message arrives on the
 * default messenger. When the message has MutuelleFilesMissing set, it first shows the
 * FeedjiPatientMutuelleFilesMissingView dialog. The completion path and the button both close
 * through the dispatcher, so the close runs on the window's own thread.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Windows;
using System.Windows.Input;
using LordaLin.Messengers;

namespace LordaLin.Windows.Feedji
{
    /// <summary>
    /// Interaction logic for FeediAddNewDevisAndWaitView.xaml
    /// </summary>
    public partial class FeediAddNewDevisAndWaitView : Window
    {
        public FeediAddNewDevisAndWaitView()
        {
            InitializeComponent();
            Messenger.Default.Register<OnAddNewDevisCompletedEventArgs>(this, e => Complete(e));
        }

        private void Complete(OnAddNewDevisCompletedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (e.MutuelleFilesMissing)
                {
                    // ShowDialog blocks until that dialog closes, so this window stays open behind
                    // it and closes only afterwards.
                    new FeedjiPatientMutuelleFilesMissingView().ShowDialog();
                }
                this.Close();
            }));
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.Close();
            }));
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only the left button starts a drag, since DragMove needs that button to be pressed.
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }
    }
}
