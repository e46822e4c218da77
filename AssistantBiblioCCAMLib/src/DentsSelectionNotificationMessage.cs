/*
 * Notification message that carries a list of tooth numbers, the parent practitioner choice and
 * zone-selection details. Each constructor stores the caller's list reference itself, so the
 * read-only Dents property exposes that same list, and later changes made by either side are seen
 * by both.
 */
using System.Collections.Generic;

using GalaSoft.MvvmLight.Messaging;

using AssistantBiblioCCAMLib.ViewModel;

namespace AssistantBiblioCCAMLib
{
    public class DentsSelectionNotificationMessage : NotificationMessage
    {
        #region Variables
        /// <summary>
        /// This empty list is replaced in every constructor, so Dents is null whenever a caller
        /// passes null.
        /// </summary>
        private List<int> _Dents = new List<int>();
        #endregion

        #region Constructeur
        public DentsSelectionNotificationMessage(string notification, List<int> dents) : base(notification)
        {
            _Dents = dents;
        }

        public DentsSelectionNotificationMessage(object sender, string notification, List<int> dents) : base(sender, notification)
        {
            _Dents = dents;
        }

        public DentsSelectionNotificationMessage(object sender, object target, string notification, List<int> dents) : base(sender, target, notification)
        {
            _Dents = dents;
        }
        #endregion

        #region Proprietes
        public List<int> Dents
        {
            get { return _Dents; }
        }

        public IChoixPraticien ChoixParent { get; set; }

        public bool FullZoneSelection { get; set; }

        public string ZonesSelectionString { get; set; }
        #endregion
    }
}
