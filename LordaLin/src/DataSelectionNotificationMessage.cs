using GalaSoft.MvvmLight.Messaging;

namespace LordaLin
{
    /// <summary>
    /// Tags a notification with where selected data came from, what kind it is, and the object that
    /// sent it.
    /// </summary>
    public class DataSelectionNotificationMessage : NotificationMessage
    {
        /// <summary>
        /// Initializes a new instance of the DataSelectionNotificationMessage class.
        /// </summary>
        /// <param name="notification">Title for the message.</param>
        public DataSelectionNotificationMessage(string notification)
            : base(notification)
        {

        }

        /// <summary>
        /// Initializes a new instance of the DataSelectionNotificationMessage class.
        /// </summary>
        /// <param name="sender">The message sender.</param>
        /// <param name="notification">The message title.</param>
        public DataSelectionNotificationMessage(object sender, string notification)
            : base(sender, notification)
        {

        }

        /// <summary>
        /// Initializes a new instance of the DataSelectionNotificationMessage class.
        /// </summary>
        /// <param name="sender">The message sender.</param>
        /// <param name="target">The message's intended target. This parameter can be used
        ///     to give several hints on how the message should be propagated.</param>
        /// <param name="notification">The message title.</param>
        public DataSelectionNotificationMessage(object sender, object target, string notification)
            : base(sender, target, notification)
        {
        }

        /// <summary>
        /// Source, DataType and DataSender are not set by any constructor and keep their defaults
        /// until assigned.
        /// </summary>
        public DataSelectionSource Source { get; set; }

        public DataSelectionType DataType { get; set; }

        /// <summary>
        /// Typed as object, so receivers must cast it according to DataType.
        /// </summary>
        public object DataSender { get; set; }
    }
}
