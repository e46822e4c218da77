/*
 * Notification message reporting whether a process succeeded. Every constructor forwards sender,
 * target and text to the MVVM Light base and stores the success flag, which stays settable, so a
 * receiver reads whatever value was last assigned.
 */
using GalaSoft.MvvmLight.Messaging;

namespace AssistantBiblioCCAMLib
{
    public class ProcessResultNotificationMessage : NotificationMessage
    {
        #region Constructeur
        public ProcessResultNotificationMessage(string notification, bool success) : base(notification)
        {
            Success = success;
        }

        public ProcessResultNotificationMessage(object sender, string notification, bool success) : base(sender, notification)
        {
            Success = success;
        }

        public ProcessResultNotificationMessage(object sender, object target, string notification, bool success) : base(sender, target, notification)
        {
            Success = success;
        }
        #endregion

        #region Proprietes
        public bool Success { get; set; }
        #endregion
    }
}
