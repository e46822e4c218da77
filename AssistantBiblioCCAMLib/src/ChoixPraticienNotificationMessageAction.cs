/*
 * Carries the same payload as the practitioner-choice notification message, but derives from
 * NotificationMessageAction, so the receiver can answer by running the callback with a
 * TCallbackParameter value. The constructors pass notification, callback and optional sender and
 * target straight to the base, leaving Choix, ChoixBase and DateSoin for the sender to assign.
 */
using System;

using GalaSoft.MvvmLight.Messaging;

using AssistantBiblioCCAMLib.ViewModel;

namespace AssistantBiblioCCAMLib
{
    public class ChoixPraticienNotificationMessageAction<TCallbackParameter> : NotificationMessageAction<TCallbackParameter>
    {
        #region Constructeur
        public ChoixPraticienNotificationMessageAction(string notification, Action<TCallbackParameter> callback) : base(notification, callback)
        {

        }

        public ChoixPraticienNotificationMessageAction(object sender, string notification, Action<TCallbackParameter> callback) : base(sender, notification, callback)
        {

        }

        public ChoixPraticienNotificationMessageAction(object sender, object target, string notification, Action<TCallbackParameter> callback) : base(sender, target, notification, callback)
        {

        }
        #endregion

        #region Proprietes
        public IChoixPraticien Choix { get; set; }

        public object ChoixBase { get; set; }

        /// <summary>
        /// Left at DateTime.MinValue unless the sender assigns a care date.
        /// </summary>
        public DateTime DateSoin { get; set; } = DateTime.MinValue;
        #endregion
    }
}
