/*
 * Notification message carrying a SchemaType selection. Each constructor forwards sender, target
 * and text to the MVVM Light base class and stores the schema in Selection, which stays settable,
 * so a receiver reads whatever value was last assigned.
 */
using GalaSoft.MvvmLight.Messaging;

using AssistantBiblioCCAMLib.ViewModel;

namespace AssistantBiblioCCAMLib
{
    public class SchemaSelectionMessage : NotificationMessage
    {
        #region Constructeur
        public SchemaSelectionMessage(string notification, SchemaType schema) : base(notification)
        {
            Selection = schema;
        }

        public SchemaSelectionMessage(object sender, string notification, SchemaType schema) : base(sender, notification)
        {
            Selection = schema;
        }

        public SchemaSelectionMessage(object sender, object target, string notification, SchemaType schema) : base(sender, target, notification)
        {
            Selection = schema;
        }
        #endregion

        #region Proprietes
        public SchemaType Selection { get; set; }
        #endregion
    }
}
