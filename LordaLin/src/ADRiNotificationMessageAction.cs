/*
 * Carries ADRi card data and its merged patient data to a recipient, along with a callback the
 * recipient uses to return a result of type T to whoever sent the message.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using PeltaTro.EntitiesV3;
using PeltaTro.CaldelixNetModel.EntitiesV3;

namespace LordaLin
{
    public class ADRiNotificationMessageAction<T> : NotificationMessage
    {
        public ADRiNotificationMessageAction(string notification, Action<T> callback)
            : base(notification)
        {
            CallbackAction = callback;
        }

        public ADRiNotificationMessageAction(object sender, string notification, Action<T> callback)
            : base(sender, notification)
        {
            CallbackAction = callback;
        }

        public ADRiNotificationMessageAction(object sender, object target, string notification, Action<T> callback)
            : base(sender, target, notification)
        {
            CallbackAction = callback;
        }

        public ClientCarteAdri Data { get; set; }

        public PatientCarteDataV3 MergedData { get; set; }

        /// <summary>
        /// Hands the recipient's answer back by calling the stored callback synchronously; a
        /// message built with a null callback throws NullReferenceException here.
        /// </summary>
        public void Execute(T data)
        {
            CallbackAction(data);
        }

        public readonly Action<T> CallbackAction;
    }
}
