/*
 * Notification message with a parameterless callback: the sender supplies an Action that the
 * receiver can run through the base class's Execute.
 */
using System;

using GalaSoft.MvvmLight.Messaging;

namespace AssistantBiblioCCAMLib
{
    public class UpdatePanierDeSoinNotificationMessage : NotificationMessageAction
    {
        public UpdatePanierDeSoinNotificationMessage(object sender, string notification, Action callback) : base(sender, notification, callback)
        {

        }
    }
}
