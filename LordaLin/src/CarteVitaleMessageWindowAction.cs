/*
 * Uses the same request-with-reply pattern as the ADRi action message, but carries two untyped
 * payload slots for a message window; the receiver calls Execute to return its choice of type T.
 */
using GalaSoft.MvvmLight.Messaging;
using System;

namespace LordaLin
{
    public class CarteVitaleMessageWindowAction<T> : NotificationMessage
    {
        public CarteVitaleMessageWindowAction (string notification, Action<T> callback)
            :base(notification)
        {
            CallbackAction = callback;
        }

        public CarteVitaleMessageWindowAction(object sender, string notification, Action<T> callback)
            : base(sender, notification)
        {
            CallbackAction = callback;
        }

        public CarteVitaleMessageWindowAction(object sender, object target, string notification, Action<T> callback)
            : base(sender, target, notification)
        {
            CallbackAction = callback;
        }

        /// <summary>
        /// These payloads are untyped, so the receiver has to cast them to whatever the sender
        /// stored.
        /// </summary>
        public object Data1 { get; set; }
        public object Data2 { get; set; }

        public void Execute(T data)
        {
            CallbackAction(data);
        }

        public readonly Action<T> CallbackAction;
    }
}
