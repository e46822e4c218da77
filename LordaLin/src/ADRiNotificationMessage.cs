using GalaSoft.MvvmLight.Messaging;
using PeltaTro.EntitiesV3;
using PeltaTro.CaldelixNetModel.EntitiesV3;

namespace LordaLin
{
    /// <summary>
    /// Carries card data both raw and merged; neither property is set by any constructor.
    /// </summary>
    public class ADRiNotificationMessage : NotificationMessage
    {
        /// <summary>
        /// Initializes a new instance of the ADRiNotificationMessage class.
        /// </summary>
        /// <param name="notification">Title for the message.</param>
        public ADRiNotificationMessage(string notification)
            : base(notification)
        {

        }

        /// <summary>
        /// Initializes a new instance of the ADRiNotificationMessage class.
        /// </summary>
        /// <param name="sender">The message sender.</param>
        /// <param name="notification">The message title.</param>
        public ADRiNotificationMessage(object sender, string notification)
            : base(sender, notification)
        {

        }

        /// <summary>
        /// Initializes a new instance of the ADRiNotificationMessage class.
        /// </summary>
        /// <param name="sender">The message sender.</param>
        /// <param name="target">The message's intended target. This parameter can be used
        ///     to give several hints on how the message should be propagated.</param>
        /// <param name="notification">The message title.</param>
        public ADRiNotificationMessage(object sender, object target, string notification)
            : base(sender, target, notification)
        {
        }

        public ClientCarteAdri Data { get; set; }

        public PatientCarteDataV3 MergedData { get; set; }
    }
    /// <summary>
    /// Plain result holder: Success is false by default, and Parameter is an untyped extra value
    /// the receiver must cast.
    /// </summary>
    public class ADRiNotificationMessageResult
    {
        public ClientCarteAdri Data { get; set; }

        public bool Success { get; set; }
        public object Parameter { get; set; }
    }
}
