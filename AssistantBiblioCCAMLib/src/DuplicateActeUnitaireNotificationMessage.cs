/*
 * Notification message with a single sender-and-text constructor; the practitioner choice to
 * duplicate, its tooth list and the TryValidate flag stay null or false until the sender sets
 * them.
 */
using System.Collections.Generic;

using GalaSoft.MvvmLight.Messaging;

using AssistantBiblioCCAMLib.ViewModel;

namespace AssistantBiblioCCAMLib
{
    public class DuplicateActeUnitaireNotificationMessage : NotificationMessage
    {
        #region Constructeur
        public DuplicateActeUnitaireNotificationMessage(object sender, string notification) : base(sender, notification)
        {
        }
        #endregion

        #region Propriétés
        public IChoixPraticien ChoixToDuplicate { get; set; }

        public List<int> Dents { get; set; }

        public bool TryValidate { get; set; }
        #endregion
    }
}
