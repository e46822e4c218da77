using System;

namespace OblaDor.Sms.Presentation.ViewModel
{
    /// <summary>
    /// Kind of a flash notice, which sets its colour.
    /// </summary>
    public enum EFlash
    {
        Info,
        Warning,
        Error
    }

    /// <summary>
    /// Messenger payload of a flash notice (see Flash).
    /// </summary>
    public class FlashEventArgs : EventArgs
    {
        public string Message { get; set; }
        public EFlash Flash { get; set; }
    }
}
