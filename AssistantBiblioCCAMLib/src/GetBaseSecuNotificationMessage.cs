/*
 * Notification message carrying an act list, a tooth string and a care date; the constructor sets
 * only sender and text.
 */
using System;
using System.Collections.Generic;

using GalaSoft.MvvmLight.Messaging;

using AssistantBiblioCCAMLib.ViewModel;

namespace AssistantBiblioCCAMLib
{
    public class GetBaseSecuNotificationMessage : NotificationMessage
    {
        #region Constructeur
        public GetBaseSecuNotificationMessage(object sender, string notification) : base(sender, notification)
        {

        }
        #endregion

        #region Proprietes
        /// <summary>
        /// Defaults to today's date at midnight, read when the message object is created.
        /// </summary>
        public DateTime DateSoin { get; set; } = DateTime.Now.Date;
        public IEnumerable<ActeParamViewModel> ListeActe { get; set; }
        public string Dents { get; set; }
        #endregion
    }
}
