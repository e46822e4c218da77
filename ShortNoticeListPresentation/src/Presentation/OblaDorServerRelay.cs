/*
 * Receives server-side notifications about short-notice areas, entries, invitations, countdowns,
 * SMS credit and the call-back list, and re-raises each one as a .NET event on the WPF UI thread.
 * Each On… handler first checks the Dispatcher captured at construction. Off that thread it queues
 * the call with BeginInvoke and returns, so the caller never waits and subscribers run on the UI
 * thread. The warning and area-created handlers also show a Telerik-themed popup through one
 * NotificationManager shared by every instance, before raising their event.
 */
using CalbeVo.Diagnostic;
using CalbeVo.Helpers;
using PeltaTro.OblaDor;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.HubClients;
using ShortNoticeList.Presentation.Message;
using ShortNoticeList.ViewModel;
using System;
using System.Windows;
using System.Windows.Threading;
using PeltaTro;

namespace ShortNoticeList.Presentation
{
    /// <summary>
    /// Classe qui permet d'assurer la communication des informations à convertir en notification sur l'interface graphique du client
    /// </summary>
    public class OblaDorServerRelay : IOblaDorServerRelay, IOblaDorServerStateRelay, IHubRelay, IOblaDorServerCommunicationRelay
    {
        /// <summary>
        /// Static, so every relay instance shows its popups through the same manager.
        /// </summary>
        private static NotificationManager notificationManager = new NotificationManager();
        /// <summary>
        /// May be null; each use goes through the null-conditional operator.
        /// </summary>
        readonly ILogManager _logger;

        /// <summary>
        /// Taken once from WindowManager.Dispatcher in the constructor, so the relay must be built
        /// once that dispatcher exists. Every handler's CheckAccess runs against it.
        /// </summary>
        Dispatcher UiThread { get; set; }

        /// <param name="logger"></param>
        public OblaDorServerRelay(CalbeVo.Diagnostic.ILogManager logger)
        {
            UiThread = WindowManager.Dispatcher;
            _logger = logger;
            _logger?.Info($"Création du smRelay");
        }

        /// <summary>
        /// Observeur de l'évenenement WarnEmptyShortNoticeList de la classe CyvelixOblaDorUniqueInstance
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="createdArea"></param>
        /// <param name="origin"></param>
        /// <param name="wKind"></param>
        public void OnWarnEmptyShortNoticeList(object sender, Area createdArea, PersonBaseModel origin, Warning wKind)
        {
            // BeginInvoke posts this same method with the captured arguments to the UI thread,
            // where CheckAccess is true and execution falls through. The return keeps the popup
            // and the event off the calling thread.
            if (!UiThread.CheckAccess())
            {
                UiThread.BeginInvoke(new Action(() => OnWarnEmptyShortNoticeList(sender, createdArea, origin, wKind)));
                return;
            }

                // A fresh ResourceDictionary is loaded from AppResources.xaml on every call. The
                // as cast yields null if the WarningNotificationStyle entry is not a Style.
                var warningStyle = new ResourceDictionary { Source = new Uri("pack://application:,,,/ShortNoticeListPresentation;component/Styles/AppResources.xaml") }["WarningNotificationStyle"] as Style;
                // createdArea and origin must be non-null here, as this log line dereferences
                // both.
                _logger?.Info($"Affichage d'une notification WARN area {createdArea.AreaId} origin {origin.ExternalId}");
                notificationManager.ShowWithContent(new WarningViewModel(createdArea,origin,wKind), warningStyle, "Telerik.Windows.Themes.Office2016"); 
                // Subscribers are notified after the popup is requested, with the same arguments
                // this handler received.
                WarnUnableToCreate?.Invoke(sender, createdArea, origin, wKind);
        }

        public event DelegateWarnUnableToCreatedHandler WarnUnableToCreate;


        /// <summary>
        /// Observeur de l'événement qui nous signal que le court préavis a été créé
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="createdArea"></param>
        /// <param name="origin"></param>
        public void OnAreaCreated(object sender, Area createdArea, PersonBaseModel origin)
        {
            if (!UiThread.CheckAccess())
            {
                UiThread.BeginInvoke(new Action(() => OnAreaCreated(sender, createdArea, origin)));
                return;
            }
            // Loads the same resource file as the warning popup, but uses the NotificationStyle
            // entry.
            var resources = new ResourceDictionary { Source = new Uri("pack://application:,,,/ShortNoticeListPresentation;component/Styles/AppResources.xaml") };
            // Null-conditional access lets a null area or origin still be logged; both are then
            // passed unchanged to AlertCancelViewModel.
            _logger?.Info($"Affichage d'une notification ALERT area {createdArea?.AreaId} origin {origin?.ExternalId}");
            notificationManager.ShowWithContent(new ShortNoticeList.Presentation.Message.AlertCancelViewModel(createdArea,origin), resources["NotificationStyle"] as Style, "Telerik.Windows.Themes.Office2016"); 

            AreaCreated?.Invoke(sender, createdArea, origin);
        }

        public event DelegateAreaCreatedHandler AreaCreated;

        /// <summary>
        /// Event handler pour l'évènement de socket.io. Met à jour le compte à rebours dans la notification.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="areaId"></param>
        /// <param name="remainingTime"></param>
        public void OnUpdateCountDownProcess(object sender, int areaId, TimeSpan remainingTime)
        {
            if (!UiThread.CheckAccess())
            {
                UiThread.BeginInvoke(new Action(() => OnUpdateCountDownProcess(sender, areaId, remainingTime)));
                return;
            }


            // No popup here: the countdown reaches the UI only through CountDownUpdate
            // subscribers, which receive the area id and the remaining TimeSpan.
            CountDownUpdate?.Invoke(sender, areaId, remainingTime);
        }

        public event DelegateCountDownHandler CountDownUpdate;

        /// <summary>
        /// Event handler pour l'évènement de socket.IO  UpdateShortNoticeEntryProcess.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="processEntry"></param>
        public void OnUpdateAreaProcessEntry(object sender, AreaProcessEntry processEntry)
        {
            if (!UiThread.CheckAccess())
            {
                UiThread.BeginInvoke(new Action(
                    () => OnUpdateAreaProcessEntry(sender, processEntry)));
                return;
            }
                     
                UpdateAreaProcessEntry?.Invoke(sender, processEntry);
        }

        public event DelegateUpdatedAreaProcessEntryHandler UpdateAreaProcessEntry;

        /// <summary>
        /// Event handler pour l'évènement de socket.IO  UpdateShortNoticeEntryProcess.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="areaProcess"></param>
        public void OnUpdateAreaProcess(object sender, AreaProcess areaProcess)
        {
            if (!UiThread.CheckAccess())
            {
                UiThread.BeginInvoke(new Action(
                    () => OnUpdateAreaProcess(sender, areaProcess)));
                return;
            }
                UpdateAreaProcess?.Invoke(sender, areaProcess);
            
        }

        public event DelegateUpdatedAreaProcessHandler UpdateAreaProcess;

        /// <summary>
        /// Event handler pour l'évènement de socket.IO  EntryCreated.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="entry"></param>
        public void OnEntryCreated(object sender, PeltaTro.OblaDor.Entry entry)
        {
            if (!UiThread.CheckAccess())
            {
                UiThread.BeginInvoke(new Action(() => 
                     OnEntryCreated(sender, entry)));
                return;
            }
            // Subscribers receive the same Entry instance the server relay delivered.
            EntryCreated?.Invoke(sender, entry);

        }

        public event DelegateCreatedEntryHandler EntryCreated;

        /// <summary>
        /// Event handler pour l'évènement de socket.IO  EntryUpdated.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="entry"></param>
        public void OnEntryUpdated(object sender, PeltaTro.OblaDor.Entry entry)
        {
            if (!UiThread.CheckAccess())
            {
                UiThread.BeginInvoke(new Action(() =>  OnEntryUpdated(sender, entry)));
                return;
            }
            EntryUpdated?.Invoke(sender, entry);
        }

        public event DelegateUpdatedEntryHandler EntryUpdated;
        /// <summary>
        /// Forwards only the id of the deleted entry, whereas the created and updated handlers pass
        /// the whole Entry.
        /// </summary>
        public void OnEntryDeleted(object sender, int entryId)
        {
            if (!UiThread.CheckAccess())
            {
                UiThread.BeginInvoke(new Action(() =>  OnEntryDeleted(sender, entryId)));
                return;
            }
            EntryDeleted?.Invoke(sender, entryId);
        }

        public event DelegateDeletedEntryHandler EntryDeleted;

        public void OnInvite(object sender, AreaProcessEntry processEntry)
        {
            if (!UiThread.CheckAccess())
            {
                UiThread.BeginInvoke(new Action(() => OnInvite(sender, processEntry)));
                return;
            }
            Invite?.Invoke(sender, processEntry);
        }
        
        public event DelegateInviteHandler Invite;

        public void OnCancelInvitation(object sender, AreaProcessEntry processEntry)
        {
            if (!UiThread.CheckAccess())
            {
                UiThread.BeginInvoke(new Action(() => OnCancelInvitation(sender, processEntry)));
                return;
            }
                CancelInvitation?.Invoke(sender, processEntry);
        }
        
        /// <summary>
        /// Shares DelegateInviteHandler with Invite, so both carry an AreaProcessEntry. Subscribers
        /// tell them apart only by which event they attach to.
        /// </summary>
        public event DelegateInviteHandler CancelInvitation;

        /// <summary>
        /// Forwards the new SMS credit together with the practitioner position it belongs to.
        /// </summary>
        public void OnSmsCreditChanged(object sender, int practitionerPosition, int credit)
        {
            if (!UiThread.CheckAccess())
            {
                UiThread.BeginInvoke(new Action(() => OnSmsCreditChanged(sender, practitionerPosition, credit)));
                return;
            }
            SmsCreditChanged?.Invoke(sender, practitionerPosition, credit);
        }

        public event DelegateSmsCreditChanged SmsCreditChanged;

        public void OnPatientInCallBackListHasBeenUpdated(object sender, CallBackPatient callBackPatient)
        {
            if (!UiThread.CheckAccess())
            {
                // Here the queued action raises the event directly instead of calling this method
                // again. The event field is read when the action runs on the UI thread, so the
                // outcome matches the re-entry pattern used elsewhere.
                UiThread.BeginInvoke(new Action(() => PatientInCallBackListHasBeenUpdated?.Invoke(sender, callBackPatient)));
                return;
            }
            PatientInCallBackListHasBeenUpdated?.Invoke(sender, callBackPatient);

        }

        public event DelegatePatientInCallBackListHasBeenUpdated PatientInCallBackListHasBeenUpdated;

        public void OnPatientInCallBackListHasBeenCreated(object sender, CallBackPatient callBackPatient)
        {
            if (!UiThread.CheckAccess())
            {
                // Queues the event invocation itself, as OnPatientInCallBackListHasBeenUpdated
                // does.
                UiThread.BeginInvoke(new Action(() => PatientInCallBackListHasBeenCreated?.Invoke(sender, callBackPatient)));
                return;
            }
            PatientInCallBackListHasBeenCreated?.Invoke(sender, callBackPatient);
        }

        public event DelegatePatientInCallBackListHasBeenCreated PatientInCallBackListHasBeenCreated;
    }
}
