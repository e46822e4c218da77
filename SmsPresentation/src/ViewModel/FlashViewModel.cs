/*
 * Registers with the default MvvmLight messenger for FlashEventArgs and copies each notice's kind
 * and text into bindable properties, so a bound view shows the latest notice.
 */
using GalaSoft.MvvmLight.Messaging;

namespace OblaDor.Sms.Presentation.ViewModel
{
    /// <summary>
    /// Shows the last flash notice sent through Flash (see FlashEventArgs).
    /// </summary>
    public class FlashViewModel : Notifier
    {
        private string _message = "";
        private EFlash _flash = EFlash.Info;

        public FlashViewModel()
        {
            Messenger.Default.Register<FlashEventArgs>(this, e =>
            {
                // Flash is set and notified before Message, so a view reacting to the new text
                // already has the notice's kind.
                Flash = e.Flash;
                Message = e.Message;
            });
        }

        public string Message { get => _message; set { _message = value; Notify("Message"); } }
        public EFlash Flash { get => _flash; set { _flash = value; Notify("Flash"); } }
    }
}
