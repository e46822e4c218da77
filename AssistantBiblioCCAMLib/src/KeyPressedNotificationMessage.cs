/*
 * Notification message reporting a WPF key and the destination it is meant for; the constructors
 * forward only sender, target and text, so key and Destination must be set afterwards.
 */
using System.Windows.Input;
using System.Windows;

using GalaSoft.MvvmLight.Messaging;

namespace AssistantBiblioCCAMLib
{
    public class KeyPressedNotificationMessage : NotificationMessage
    {
        #region Constructeur
        public KeyPressedNotificationMessage(string notification) : base(notification)
        {

        }

        public KeyPressedNotificationMessage(object sender, string notification) : base(sender, notification)
        {

        }

        public KeyPressedNotificationMessage(object sender, object target, string notification) : base(sender, target, notification)
        {

        }
        #endregion

        #region Proprietes
        /// <summary>
        /// The enum has a single member, so an unassigned Destination already equals
        /// ChoixPraticien.
        /// </summary>
        public enum KeyDestination
        {
            ChoixPraticien
        }

        public Key key { get; set; }

        public KeyDestination Destination { get; set; }
        #endregion
    }
}
