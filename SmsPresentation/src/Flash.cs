/*
 * Publishes a flash message through MVVM Light's default Messenger. Each method wraps the text in
 * a FlashEventArgs tagged Error, Warning or Info, and every recipient registered for
 * FlashEventArgs on Messenger.Default receives it.
 */
using GalaSoft.MvvmLight.Messaging;
using OblaDor.Sms.Presentation.ViewModel;

namespace OblaDor.Sms.Presentation
{
    public static class Flash
    {
        public static void Error(string message)
        {
            Messenger.Default.Send(new FlashEventArgs() { Message = message, Flash = EFlash.Error });
        }

        public static void Warning(string message)
        {
            Messenger.Default.Send(new FlashEventArgs() { Message = message, Flash = EFlash.Warning });
        }

        public static void Info(string message)
        {
            Messenger.Default.Send(new FlashEventArgs() { Message = message, Flash = EFlash.Info });
        }

    }
}
