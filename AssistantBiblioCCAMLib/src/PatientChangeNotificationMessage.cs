/*
 * Notification message announcing a patient by integer id. Every constructor forwards sender,
 * target and text to the MVVM Light base class and stores the id unchecked, so zero or negative
 * ids reach receivers as given.
 */
using GalaSoft.MvvmLight.Messaging;

namespace AssistantBiblioCCAMLib
{
    public class PatientChangeNotificationMessage : NotificationMessage
    {
        #region Constructeur
        public PatientChangeNotificationMessage(string notification, int patientId) : base(notification)
        {
            PatientId = patientId;
        }

        public PatientChangeNotificationMessage(object sender, string notification, int patientId) : base(sender, notification)
        {
            PatientId = patientId;
        }

        public PatientChangeNotificationMessage(object sender, object target, string notification, int patientId) : base(sender, target, notification)
        {
            PatientId = patientId;
        }
        #endregion

        #region Proprietes
        public int PatientId { get; set; }
        #endregion
    }
}
