/*
 * MVVM Light notification message that carries a practitioner choice, an untyped base object and a
 * care date next to the notification text. The three constructors only pass sender, target and
 * text on to the base class, so the payload must be assigned afterwards.
 */
using System;

using GalaSoft.MvvmLight.Messaging;

using AssistantBiblioCCAMLib.ViewModel;

namespace AssistantBiblioCCAMLib
{
    public class ChoixPraticienNotificationMessage : NotificationMessage
    {
        #region Constructeur
        public ChoixPraticienNotificationMessage(string notification) : base(notification)
        {

        }

        public ChoixPraticienNotificationMessage(object sender, string notification) : base(sender, notification)
        {

        }

        public ChoixPraticienNotificationMessage(object sender, object target, string notification) : base(sender, target, notification)
        {

        }
        #endregion

        #region Proprietes
        public IChoixPraticien Choix { get; set; }

        public object ChoixBase { get; set; }

        /// <summary>
        /// Stays at DateTime.MinValue when the sender sets no care date.
        /// </summary>
        public DateTime DateSoin { get; set; } = DateTime.MinValue;
        #endregion
    }
}
