/*
 * Builds the alert shown when an appointment cancelled by SMS was not handled by the waiting list.
 * The constructor fills the title, texts, action label and command according to the warning kind,
 * shows the action part and sets a 1800-second auto-close. The appointment time is read as UTC and
 * converted to local time, both for display and for opening the agenda. The action handlers send
 * OnCloseAlert carrying the clicked component, then open the agenda, the waiting list or an
 * external web page.
 */
using System;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using CalbeVo;
using PeltaTro;
using PeltaTro.OblaDor;
using ShortNoticeList.Message;
using ShortNoticeList.Presentation;

namespace ShortNoticeList.ViewModel
{
    public class WarningViewModel : NotificationBaseViewModel
    {
        public WarningViewModel(Area link, PersonBaseModel origin, Warning wKind)
        {
            // Pratictionner takes the area's PractitionerPosition, not its PractitionerId, and
            // that value is what the agenda and the list are opened with.
            Pratictionner = link.PractitionerPosition;
            WarningKind = wKind;
            CommandPartVisibility = Visibility.Visible;
            AutoCloseDuration = 1800;   // 30 min
            // SpecifyKind relabels the time without shifting it, and then ToLocalTime converts it.
            // For example, a stored 08:00 becomes 08:00 UTC and is shown as 09:00 in a UTC+1 zone.
            Appointement = DateTime.SpecifyKind(link.StartAt, DateTimeKind.Utc).ToLocalTime();
            Origin = origin;
            Title = "Annulation par SMS";

            // CancellationRDVNotFound returns early and keeps its own title and text; every other kind falls
            // through to the generic Notification below. UNKNOWNERROR sets no command, so its
            // button has nothing bound.
            switch (WarningKind.Kind)
            {
                case WarningType.CancellationRDVNotFound:
                    Notification = $"Le rendez-vous du {Appointement.ToShortDateString()} à {Appointement.ToShortTimeString()} avec {origin.Name.ToUpper()} {origin.FirstName} n'a pas pu être annulé.";
                    Title = "Annulation par SMS impossible";
                    Remark = "Aucune trace de ce rendez-vous dans l'agenda.";
                    ActionName = "Aller dans l'agenda";
                    DoWorkCommand = new RelayCommand<object>((o) => OnShowAgenda(o));
                    return;
                case WarningType.NotEnougthCredit:
                    DoWorkCommand = new RelayCommand<object>((o) => OnCreditSmsShortCut(o));
                    Remark = "Crédit SMS insuffissant.";
                    ActionName = "Créer/Recharger votre compte";
                    break;
                case WarningType.ShortNoticeListEmpty:
                    DoWorkCommand = new RelayCommand<object>((o) => OnShowShortNoticeList(o));
                    Remark = $"Aucun patient disponible le jour du rdv pour {link.Duration_minute} min";
                    ActionName = "Ouvrir la liste d'attente";
                    break;
                case WarningType.ShortNoticeListNoFreeEntries:
                    DoWorkCommand = new RelayCommand<object>((o) => OnShowShortNoticeList(o));
                    Remark = "La plage libérée ne convient pas aux patients en liste d'attente.";
                    ActionName = "Ouvrir la liste d'attente";
                    break;
                // This kind sets a label but no command, so DoWorkCommand keeps whatever the base
                // class holds; kinds not listed get no remark, label or command.
                case WarningType.UnableToAcessSmsAccount:
                    Remark = "Impossible d'accéder au compte sms.";
                    ActionName = "Ouvrir la liste d'attente";
                    break;
            }
            // Every kind except CancellationRDVNotFound ends here with this generic text, built
            // from the local appointment time.
            Notification = $"Le rdv du {Appointement.ToShortDateString()} à {Appointement.ToShortTimeString()} avec le patient {origin.Name.ToUpper()} {origin.FirstName} n'a pas pu être géré par la liste d'attente";
        }

        public Warning WarningKind { get; private set; }

        public int Pratictionner { get; private set; }

        public DateTime Appointement { get; private set; }

        protected void ShowAgenda()
        {
            Juliew.OpenAgenda(Pratictionner, Appointement);
        }

        protected void OnShowAgenda(object o)
        {
            // When the current thread has no access, the call is marshalled to the window
            // dispatcher. From here it goes to the agenda.
            if (WindowManager.HasNoAccess)
            {
                WindowManager.Dispatcher.Invoke(() => OnShowAgenda(o));
                return;
            }

            Messenger.Default.Send(new OnCloseAlert { Component = o });
            ShowAgenda();
        }

        protected void OnCreditSmsShortCut(object o)
        {
            // Unlike the other two handlers, this one is not marshalled to the dispatcher: it
            // sends the close message and opens a fixed web address through Process.Start.
            Messenger.Default.Send(new OnCloseAlert { Component = o });
            System.Diagnostics.Process.Start("https://sms.cyvelix.example");
        }

        protected void OnShowShortNoticeList(object o)
        {
            // Uses the same dispatcher marshalling as OnShowAgenda.
            if (WindowManager.HasNoAccess)
            {
                WindowManager.Dispatcher.Invoke(() => OnShowShortNoticeList(o));
                return;
            }

            // Unlike OnShowAgenda, the agenda is opened before the close message is sent, and the
            // waiting list is opened last for the same practitioner.
            ShowAgenda();
            Messenger.Default.Send(new OnCloseAlert { Component = o });
            Api.ShortNoticeList(Pratictionner, false);
        }
    }
}
