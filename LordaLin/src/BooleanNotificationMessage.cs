using GalaSoft.MvvmLight.Messaging;

namespace LordaLin
{
    /// <summary>
    /// The notification string identifies the message; Value is settable after construction and is
    /// false until assigned.
    /// </summary>
    public class BooleanNotificationMessage : NotificationMessage
    {
        /// <summary>
        /// Initializes a new instance of the BooleanNotificationMessage class.
        /// </summary>
        /// <param name="notification">Title for the message.</param>
        public BooleanNotificationMessage(string notification)
            : base(notification)
        {

        }

        /// <summary>
        /// Initializes a new instance of the BooleanNotificationMessage class.
        /// </summary>
        /// <param name="sender">The message sender.</param>
        /// <param name="notification">The message title.</param>
        public BooleanNotificationMessage(object sender, string notification)
            : base(sender, notification)
        {

        }

        /// <summary>
        /// Initializes a new instance of the BooleanNotificationMessage class.
        /// </summary>
        /// <param name="sender">The message sender.</param>
        /// <param name="target">The message's intended target. This parameter can be used
        ///     to give several hints on how the message should be propagated.</param>
        /// <param name="notification">The message title.</param>
        public BooleanNotificationMessage(object sender, object target, string notification)
            : base(sender, target, notification)
        {
        }

        /// <summary>
        /// Writable so a receiver can set it and the sender can read it back from the same
        /// instance.
        /// </summary>
        public bool Value { get; set; }
    }
}
