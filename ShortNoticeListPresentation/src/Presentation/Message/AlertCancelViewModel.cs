using System;
using System.Windows;
using PeltaTro;
using PeltaTro.OblaDor;
using ShortNoticeList.ViewModel;

namespace ShortNoticeList.Presentation.Message
{
    /// <summary>
    /// Alert shown when a cancelled appointment opened a short-notice process: the freed slot and
    /// the patient who freed it. The server's countdown updates the time left.
    /// </summary>
    public class AlertCancelViewModel : NotificationBaseViewModel
    {
        public AlertCancelViewModel(Area link, PersonBaseModel origin)
        {
            AreaId = link?.AreaId ?? 0;
            Origin = origin;
            Title = "Annulation de rendez-vous";
            // StartAt is treated as UTC whatever its Kind, then shown in local time.
            if (link != null)
            {
                Appointement = DateTime.SpecifyKind(link.StartAt, DateTimeKind.Utc).ToLocalTime();
                Notification = $"Le rdv du {Appointement.ToShortDateString()} à {Appointement.ToShortTimeString()} avec {origin?.Name?.ToUpper()} {origin?.FirstName} est annulé : la liste d'attente est sollicitée pour {link.Duration_minute} min";
            }
            // Closed by the user or when the process ends.
            AutoCloseDuration = 0;
            CommandPartVisibility = Visibility.Collapsed;
        }

        public int AreaId { get; private set; }

        public DateTime Appointement { get; private set; }
    }
}
