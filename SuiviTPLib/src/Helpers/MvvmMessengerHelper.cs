/*
 * Defines the messages exchanged through the MVVM Light messenger and the string keys that
 * identify them. The two generic messages carry a callback whose argument type is the generic
 * parameter, so the receiver can answer the sender. Each also carries a payload: an invoice
 * number, or a sheet to force. The error message carries text. Each key is its enum member's name,
 * so the strings stay in step with the enum.
 */
using GalaSoft.MvvmLight.Messaging;
using System;

namespace SuiviTPLib.Helpers
{
    /// <summary>
    /// JCMessageBoxResult is a generic type parameter here, so the caller chooses the callback's
    /// argument type when creating the message.
    /// </summary>
    public class ConfirmationAssociationMessage<JCMessageBoxResult> : NotificationMessageAction<JCMessageBoxResult>
    {
        public ConfirmationAssociationMessage(object sender, string notification, System.Action<JCMessageBoxResult> callback) : base(sender, notification, callback) { }
        /// <summary>
        /// numero d'identification de la factures
        /// </summary>
        public int NumeroFacture { get; set; }
    }

    public class ForcageComptabiliteMessage<JCMessageBoxResult> : NotificationMessageAction<JCMessageBoxResult>
    {
        public ForcageComptabiliteMessage(object sender, string notification,Action<JCMessageBoxResult> callback) : base(sender, notification, callback) { }
        
        public SuiviTPLib.Models.FseVM FeuilleaForcee { get; set; }
    }

    public class SuiviTPErrorMessage : NotificationMessage
    {
        public SuiviTPErrorMessage(string notification) : base(notification) { }
        public SuiviTPErrorMessage(object sender, string notification) : base(sender, notification) { }
        /// <summary>
        /// None of the constructors set ErrorMessage; it stays null until assigned, separately from
        /// the notification text.
        /// </summary>
        public SuiviTPErrorMessage(object sender, object target, string notification) : base(sender, target, notification) { }
        public string ErrorMessage { get; set; }
    }

    public static class MvvmMessengerHelper
    {
        public enum SuiviTpMessage
        {
            CONFIRMATION_ASSOCIATION,
            FORCAGE_COMPTABILITE,
            SUIVITP_ERROR_MESSAGE

        }
        /// <summary>
        /// ToString on the enum member yields its name, so this returns "CONFIRMATION_ASSOCIATION",
        /// and renaming the member changes the key.
        /// </summary>
        public static string CONFIRMATION_ASSOCIATION
        {
            get 
            {
                return SuiviTpMessage.CONFIRMATION_ASSOCIATION.ToString();
            }
        }

        public static string FORCAGE_COMPTABILITE
        {
            get
            {
                return SuiviTpMessage.FORCAGE_COMPTABILITE.ToString();
            }
        }

        public static string SUIVITP_ERROR_MESSAGE
        {
            get
            {
                return SuiviTpMessage.SUIVITP_ERROR_MESSAGE.ToString();
            }
        }
    }
}
