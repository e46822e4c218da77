/*
 * Notification message carrying a NumeroDevis and a NumeroProposition. Each constructor forwards
 * sender, target and notification text to the MVVM Light base message and then stores both
 * numbers, which remain settable afterwards.
 */
using GalaSoft.MvvmLight.Messaging;

namespace AssistantBiblioCCAMLib
{
    public class DevisSelectionChangeNotificationMessage : NotificationMessage
    {
        #region Constructeur
        /// <summary>
        /// No range check is made, so zero or negative numbers reach receivers exactly as given,
        /// and numeroPropo ends up in NumeroProposition.
        /// </summary>
        public DevisSelectionChangeNotificationMessage(string notification, int numeroDevis, int numeroPropo) : base(notification)
        {
            NumeroDevis = numeroDevis;
            NumeroProposition = numeroPropo;
        }

        public DevisSelectionChangeNotificationMessage(object sender, string notification, int numeroDevis, int numeroPropo) : base(sender, notification)
        {
            NumeroDevis = numeroDevis;
            NumeroProposition = numeroPropo;
        }

        public DevisSelectionChangeNotificationMessage(object sender, object target, string notification, int numeroDevis, int numeroPropo) : base(sender, target, notification)
        {
            NumeroDevis = numeroDevis;
            NumeroProposition = numeroPropo;
        }
        #endregion

        #region Proprietes
        public int NumeroDevis { get; set; }

        public int NumeroProposition { get; set; }
        #endregion
    }
}
