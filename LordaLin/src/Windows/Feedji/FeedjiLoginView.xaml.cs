using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using LordaLin.ViewModel;

namespace LordaLin.Windows.Feedji
{
    public partial class FeedjiLoginView : Window
    {
        /// <summary>
        /// The subscription to SignInDone is never removed, so the view model keeps a reference to
        /// this window for as long as it lives.
        /// </summary>
        public FeedjiLoginView(ILoginViewModel context)
        {
            InitializeComponent();
            this.DataContext = context;
            context.SignInDone += OnSignInDone;
        }

        /// <summary>
        /// SignInDone may be raised off the UI thread, so closing is posted to the dispatcher.
        /// DialogResult requires the window to have been shown with ShowDialog.
        /// </summary>
        void OnSignInDone(object o, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.DialogResult = true;
                this.Close();
            }));
        }

        /// <summary>
        /// PasswordBox.Password can't be bound, so it is copied into the view model on every
        /// change.
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                (this.DataContext as ILoginViewModel).Password = (sender as PasswordBox).Password;
            }
            catch { } // we do not want any exceptions to be seen by the user here.
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(e.Uri.ToString());
            }
            catch { } // we do not want any exceptions to be seen by the user here.
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            loginBox.Focus();
        }

        private void GotoFeedji_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("https://www.dental-editor.example/feedji/");
            }
            catch { } // we do not want any exceptions to be seen by the user here.
        }
    }
}
