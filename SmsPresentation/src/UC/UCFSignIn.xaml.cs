/*
 * Code-behind for a sign-in user control that opens hyperlinks through the operating system and
 * copies the PasswordBox text into its data context, logging failures instead of throwing.
 */
using OblaDor.Sms.Framework;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Media;
using System.Windows.Navigation;

namespace OblaDor.Sms.Presentation.UC
{
    /// <summary>
    /// Provides interaction logic for UCFSignIn.xaml
    /// </summary>
    public partial class UCFSignIn : UserControl
    {
        public UCFSignIn()
        {
            InitializeComponent();
        }
        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            try
            {
                // The link's URI text goes to Process.Start, which lets the system open it; any
                // failure is only logged.
                Process.Start(e.Uri.ToString());
            }
            catch (Exception ex)
            {
                SmsLogManager.Log.Error($"Erreur de navigation depuis fenêtre welcome", ex);
            }
        }

        /// <summary>
        /// PasswordBox.Password cannot be bound, so the value is pushed by hand on each change;
        /// dynamic dispatch accepts any data context with a settable Password, and one without it
        /// lands in the catch.
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext != null)
            {
                try
                {
                    ((dynamic)DataContext).Password = (sender as PasswordBox).Password;
                }
                catch (Exception ex)
                {
                    SmsLogManager.Log.Error("Datacontext non reconnu pour UCFSignIn lors du pwd binding", ex);
                }
            }
        }
    }
}
