/*
 * Notification message stating which calling module sent it, as one of three enum values. Each
 * constructor forwards sender, target and notification text to the MVVM Light base and then
 * records the module.
 */
using GalaSoft.MvvmLight.Messaging;

using AssistantBiblioCCAMLib.ViewModel;

namespace AssistantBiblioCCAMLib
{
    public class ModuleAppelantNotificationMessage : NotificationMessage
    {
        /// <summary>
        /// Members are numbered in declaration order from zero: HistoriqueMedical 0, SchemaDentaire
        /// 1, Devis 2.
        /// </summary>
        public enum ModuleAppelantType
        {
            HistoriqueMedical,
            SchemaDentaire,
            Devis
        }

        #region Constructeur
        public ModuleAppelantNotificationMessage(string notification, ModuleAppelantType moduleAppelant) : base(notification)
        {
            ModuleAppelant = moduleAppelant;
        }

        public ModuleAppelantNotificationMessage(object sender, string notification, ModuleAppelantType moduleAppelant) : base(sender, notification)
        {
            ModuleAppelant = moduleAppelant;
        }

        public ModuleAppelantNotificationMessage(object sender, object target, string notification, ModuleAppelantType moduleAppelant) : base(sender, target, notification)
        {
            ModuleAppelant = moduleAppelant;
        }
        #endregion

        #region Proprietes
        public ModuleAppelantType ModuleAppelant { get; set; }
        #endregion

    }
}
