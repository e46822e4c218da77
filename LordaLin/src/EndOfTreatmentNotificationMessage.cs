using GalaSoft.MvvmLight.Messaging;

namespace LordaLin
{
    public class EndOfTreatmentNotificationMessage : MessageBase
    {
        /// <summary>
        /// Unknown is the default enum value, so a message built without setting Value reports
        /// Unknown.
        /// </summary>
        public enum Treatment {Unknown, GetPatient};

        /// <summary>
        /// Gets the notification value.
        /// </summary>
        public Treatment Value { get; private set; }

        /// <summary>
        /// Initializes a new instance of the EndOfTreatmentNotificationMessage class.
        /// </summary>
        /// <param name="treatment">The treatment that ended.</param>
        public EndOfTreatmentNotificationMessage(Treatment treatment)
        {
            Value = treatment;
        }

        /// <summary>
        /// Initializes a new instance of the EndOfTreatmentNotificationMessage class.
        /// </summary>
        /// <param name="sender">The message sender.</param>
        /// <param name="treatment">The treatment that ended.</param>
        public EndOfTreatmentNotificationMessage(object sender, Treatment treatment)
        : base(sender)
        {
            Value = treatment;
        }

        /// <summary>
        /// Initializes a new instance of the EndOfTreatmentNotificationMessage class.
        /// </summary>
        /// <param name="sender">The message sender.</param>
        /// <param name="target">The message's intended target. This parameter can be used
        ///     to give several hints on how the message should be propagated.</param>
        /// <param name="treatment">The treatment that ended.</param>
        public EndOfTreatmentNotificationMessage(object sender, object target, Treatment treatment)
            : base(sender, target)
        {
            Value = treatment;
        }

    }
}
