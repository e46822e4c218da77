/*
 * Handles button clicks from the shared resource templates. A button whose DataContext is an
 * SmsOrigin has its message status shown through RouteManager.ShowMessageStatus; any other sender
 * or context does nothing.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using OblaDor.Sms.Presentation.Utils;
using OblaDor.Sms.Framework;
namespace OblaDor.Sms.Presentation {
    
    
    public partial class PresentationResources : System.Windows.ResourceDictionary {

        private void Button_Click(object sender, RoutedEventArgs e) {
            try {
                Button btnSend = sender as Button;
                if (btnSend != null) {
                    PeltaTro.Sms.SmsOrigin message = btnSend.DataContext as PeltaTro.Sms.SmsOrigin;
                    if (message != null)
                    {
                        RouteManager.ShowMessageStatus(message);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors while showing the status are logged here and are not rethrown to the
                // click event.
                SmsLogManager.Log.Error("Problème lors du traitement de la demande d'affichage des infos d'un message", ex);
            }
        }
    }
}
