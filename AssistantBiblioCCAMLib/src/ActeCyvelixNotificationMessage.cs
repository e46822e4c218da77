using GalaSoft.MvvmLight.Messaging;

namespace AssistantBiblioCCAMLib
{
    /// <summary>
    /// Carries a Cyvelix code and a CCAM code for one act. Both are null unless the sender sets them.
    /// </summary>
    public class ActeCyvelixNotificationMessage : NotificationMessage
    {
        #region Constructeur
        public ActeCyvelixNotificationMessage(string notification) : base(notification)
        {

        }

        public ActeCyvelixNotificationMessage(object sender, string notification) : base(sender, notification)
        {

        }

        public ActeCyvelixNotificationMessage(object sender, object target, string notification) : base(sender, target, notification)
        {

        }
        #endregion

        #region Proprietes
        public string CodeCyvelix { get; set; }

        public string CodeCCAM { get; set; }
        #endregion
    }
}
