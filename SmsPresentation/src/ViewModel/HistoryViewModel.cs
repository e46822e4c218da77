/*
 * Backs an SMS history screen with two modes: a recent-activity view and an advanced search. The
 * recent-activity view sorts reminders, invitations and instant messages into
 * yesterday/today/tomorrow and morning/afternoon lists. The constructor builds three date filters
 * and subscribes to Mailer events. Those events call RereadAllHistory, which creates a
 * HistoryManager for one sender, refills the recent lists, picks a default DateFilter and then
 * runs ReadAdvancedHistory. The filter property setters rerun the advanced query unless the shared
 * avoidRefresh flag is set, and currentSenderContext decides which sender ids may reload the data.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using PeltaTro.Sms;
using PeltaTro.Extensions;
using OblaDor.Sms.XClient.Service;
using OblaDor.Sms.Framework;

namespace OblaDor.Sms.Presentation.ViewModel
{
    public class HistoryViewModel : Notifier
    {
        /// <summary>
        /// Starts true while _isAdvancedMode defaults to false, so the two flags begin as
        /// opposites, and both setters keep them that way.
        /// </summary>
        private bool _isRemindMode = true;
        /// <summary>
        /// Each mode setter writes both backing fields and raises both notifications, so bound
        /// views see one mode turn off as the other turns on; for example, setting IsAdvancedMode
        /// to true makes IsRemindMode read false.
        /// </summary>
        public bool IsAdvancedMode
        {
            get { return _isAdvancedMode; }
            set
            {
                _isAdvancedMode = value;
                _isRemindMode = !value;
                Notify("IsAdvancedMode");
                Notify("IsRemindMode");
            }
        }

        public bool IsRemindMode
        {
            get { return _isRemindMode; }
            set
            {
                _isRemindMode = value;
                _isAdvancedMode = !value;
                Notify("IsRemindMode");
                Notify("IsAdvancedMode");
            }
        }

        /// <summary>
        /// Rendez-vous de la veille
        /// </summary>
        public List<SmsConversation> Yesterday
        {
            get { return _yesterday; }
            set
            {
                _yesterday = value;
                Notify("Yesterday");
            }
        }

        /// <summary>
        /// Rendez-vous de la journée en cours
        /// </summary>
        public List<SmsConversation> Today
        {
            get { return _today; }
            set
            {
                _today = value;
                Notify("Today");
            }
        }

        /// <summary>
        /// Rendez-vous du lendemain
        /// </summary>
        public List<SmsConversation> Tomorrow
        {
            get { return _tomorrow; }
            set
            {
                _tomorrow = value;
                Notify("Tomorrow");
            }
        }

        /// <summary>
        /// Invitations pour la veille
        /// </summary>
        public List<SmsConversation> YesterdayInvitations
        {
            get { return _yesterdayInvitations; }
            set
            {
                _yesterdayInvitations = value;
                Notify("YesterdayInvitations");
            }
        }

        /// <summary>
        /// Invitations pour la journée en cours
        /// </summary>
        public List<SmsConversation> TodayInvitations
        {
            get { return _todayInvitations; }
            set
            {
                _todayInvitations = value;
                Notify("TodayInvitations");
            }
        }

        /// <summary>
        /// Invitations pour le lendemain
        /// </summary>
        public List<SmsConversation> TomorrowInvitations
        {
            get { return _tomorrowInvitations; }
            set
            {
                _tomorrowInvitations = value;
                Notify("TomorrowInvitations");
            }
        }

        /// <summary>
        /// Messages envoyés ce matin
        /// </summary>
        public List<SmsConversation> ThisMorning
        {
            get { return _thisMorning; }
            set
            {
                _thisMorning = value;
                Notify("ThisMorning");
            }
        }

        /// <summary>
        /// Messages envoyés cet apres-midi
        /// </summary>
        public List<SmsConversation> ThisAfternoon
        {
            get { return _thisAfternoon; }
            set
            {
                _thisAfternoon = value;
                Notify("ThisAfternoon");
            }
        }

        public List<SmsConversation> SmsOriginItems
        {
            get { return _smsOriginItems; }
            set
            {
                _smsOriginItems = value;
                Notify("SmsOriginItems");
            }
        }

        /// <summary>
        /// The query runs before the notification and reads the property, so it already uses the
        /// new text; while avoidRefresh is true, only the notification is raised.
        /// </summary>
        public string ReceiverFilter
        {
            get { return _receiverFilter; }
            set
            {
                _receiverFilter = value;
                if (!avoidRefresh) { ReadAdvancedHistory(); }
                Notify("ReceiverFilter");
            }
        }

        /// <summary>
        /// RereadAllHistory assigns Filters[0] here when no filter has been chosen yet, so the
        /// first reload always has a date filter to query with.
        /// </summary>
        public DateFilterUIWrapper DateFilter
        {
            get { return _dateFilter; }
            set
            {
                _dateFilter = value;
                if (!avoidRefresh) { ReadAdvancedHistory(); }
                Notify("DateFilter");
            }
        }

        public List<DateFilterUIWrapper> Filters
        {
            get { return _filters; }
            private set
            {
                _filters = value;
                Notify("Filters");
            }
        }

        /// <summary>
        /// The getter creates the list lazily and hooks each item's IsSelected change to rerun the
        /// advanced query; these handlers are attached only on that creation path.
        /// </summary>
        public SelectableStatusList Status
        {
            get
            {
                if (_status == null)
                {
                    _status = new SelectableStatusList();
                    foreach (SelectableStatus status in _status)
                    {
                        status.PropertyChanged += (o, e) =>
                        {
                            if (e.PropertyName == "IsSelected")
                            {
                                // This handler does not check avoidRefresh, so every selection
                                // change reruns the query; the query returns at once if no Manager
                                // exists yet.
                                ReadAdvancedHistory();
                            }
                        };
                    }
                }
                return _status;
            }
            set
            {
                _status = value;
                Notify("Status");
            }
        }

        /// <summary>
        /// Holds the row limits offered to the user; the constructor fills it and picks one as
        /// ChosenMaxSize.
        /// </summary>
        private List<int> _resultSizes = new List<int>();
        public List<int> ResultSizes
        {
            get { return _resultSizes; }
            private set
            {
                _resultSizes = value;
                Notify("ResultSizes");
            }
        }

        /// <summary>
        /// Passed as the maximum row count to GetAdvancedHistory, which applies it before the
        /// client-side type, status and reply filtering, so fewer rows than this may be shown.
        /// </summary>
        public int ChosenMaxSize
        {
            get { return _chosenMaxSize; }
            set
            {
                _chosenMaxSize = value;
                if (!avoidRefresh) { ReadAdvancedHistory(); }
                Notify("ChosenMaxSize");
            }
        }

        /// <summary>
        /// Sent to the query as WithRepliesOnly and also checked again on each conversation with
        /// HasReplies.
        /// </summary>
        public bool ShowWithAnswersOnly
        {
            get { return _showWithAnswersOnly; }
            set
            {
                _showWithAnswersOnly = value;
                if (!avoidRefresh) { ReadAdvancedHistory(); }
                Notify("ShowWithAnswersOnly");
            }
        }

        /// <summary>
        /// Inverted into the query's RemoveDeleted flag in both ReadAdvancedHistory and
        /// ReadByReceiver.
        /// </summary>
        public bool ShowDeleted
        {
            get { return _showDeleted; }
            set
            {
                _showDeleted = value;
                if (!avoidRefresh) { ReadAdvancedHistory(); }
                Notify("ShowDeleted");
            }
        }

        #region private elements

        /// <summary>
        /// While true, the ReceiverFilter, DateFilter, ChosenMaxSize, ShowWithAnswersOnly and
        /// ShowDeleted setters skip ReadAdvancedHistory; only the contact-history handler sets it.
        /// </summary>
        private bool avoidRefresh = false;
        private bool _isAdvancedMode;
        private string _receiverFilter = "";
        private List<SmsConversation> _yesterday;
        private List<SmsConversation> _today;
        private List<SmsConversation> _tomorrow;
        private List<SmsConversation> _yesterdayInvitations;
        private List<SmsConversation> _todayInvitations;
        private List<SmsConversation> _tomorrowInvitations;
        private List<SmsConversation> _thisMorning;
        private List<SmsConversation> _thisAfternoon;
        private List<SmsConversation> _smsOriginItems;
        private DateFilterUIWrapper _dateFilter;
        private List<DateFilterUIWrapper> _filters;
        private SelectableStatusList _status;
        private int _chosenMaxSize;
        private bool _showWithAnswersOnly;
        private bool _showDeleted;
        /// <summary>
        /// -1 means no sender has been chosen yet. While it is negative, RereadAllHistory accepts
        /// any positive id; after that, it accepts only this id.
        /// </summary>
        private int currentSenderContext = -1;
        private HistoryManager Manager { get; set; }

        #endregion

        /// <summary>
        /// The date filters, result sizes and event subscriptions are set up here, while Manager is
        /// still null, so none of these assignments queries anything yet.
        /// </summary>
        public HistoryViewModel()
        {
            // Initialisation de l'état actif ou non des cases à cocher de l'historique avancé
            Filters = (new[] {
                new DateFilterUIWrapper(new DateFilter("dtRendezVous")
                {
                    Filter = EDateFilter.IN_BETWEEN,
                    A = DateTime.Now.Date - TimeSpan.FromDays(5),
                    B = DateTime.Now.Date + TimeSpan.FromDays(5)
                })
                {
                    // The two appointment filters cover a window on dtRendezVous from five days
                    // before today's midnight to five days after it. The Types list of each filter
                    // decides which SmsOrigin types ReadAdvancedHistory keeps.
                    Types = new List<ESmsType>() { ESmsType.RappelAvecReponse, ESmsType.RappelSansReponse, ESmsType.VcardVisio, ESmsType.RappelMultiple},
                    Description = "Dates des rendez-vous",
                    Title = "Rappel de rendez-vous"
                },
                new DateFilterUIWrapper(new DateFilter("dtRendezVous")
                {
                    Filter = EDateFilter.IN_BETWEEN,
                    A = DateTime.Now.Date - TimeSpan.FromDays(5),
                    B = DateTime.Now.Date + TimeSpan.FromDays(5)
                })
                {
                    Types = new List<ESmsType>(){ESmsType.Invitation},
                    Description = "Dates des rendez-vous",
                    Title = "Invitations"
                },
                new DateFilterUIWrapper(new DateFilter("dtPrévisionEnvoi")
                {
                    Filter = EDateFilter.AFTER,
                    A = DateTime.Now.Date - TimeSpan.FromDays(7)
                })
                {
                    // Instant messages are filtered on dtPrévisionEnvoi, keeping those after
                    // midnight seven days ago.
                    Types = new List<ESmsType>(){ESmsType.Libre, ESmsType.Anonymise},
                    Description = "Date à laquelle le message immédiat a été envoyé",
                    Title = "Message instantané"
                }
            }).ToList();

            // Any property change on any filter reruns the advanced query, regardless of
            // avoidRefresh.
            foreach (DateFilterUIWrapper filter in Filters)
            {
                filter.PropertyChanged += (o, e) =>
                {
                    ReadAdvancedHistory();
                };
            }

            ResultSizes = (new[] {100, 250, 500, 1000}).ToList();
            // Index 2 selects 500 rows; the setter's query call returns at once because Manager is
            // still null.
            ChosenMaxSize = ResultSizes[2];

            // The context is set before the reload, so switching to a different sender passes the
            // same-sender guard in RereadAllHistory.
            Mailer.OnSenderChanged += (origin, eventArgs) =>
            {
                if (eventArgs != null && eventArgs.Sender != null)
                {
                    currentSenderContext = eventArgs.Sender.IdCyvelix;
                    RereadAllHistory(eventArgs.Sender.IdCyvelix);
                }
            };

            Mailer.OnMessagePoolChanged += (origin, omec) =>
            {
                // Pool changes, new messages and cancellations pass their own sender id, so events
                // for a sender other than the current one are ignored by RereadAllHistory.
                RereadAllHistory(omec.Messages.IdSender);
            };

            Mailer.OnAppointmentCancelled += (o, c) =>
            {
                if (c != null && c.CancelledAppointment != null)
                {
                    RereadAllHistory(c.CancelledAppointment.PractitionerIndex);
                }
            };

            Mailer.OnNewMessage += (o, c) =>
            {
                RereadAllHistory(c.Message.IdSender);
            };

            // If the contact has a positive Id, ReadByReceiver fills SmsOriginItems by client id.
            // avoidRefresh then stops the ReceiverFilter assignment from replacing those results
            // with a text search. Without an Id, the assignment runs the text search. The search
            // text is the Name, else the PhoneNumber, else the FirstName.
            Mailer.OnShowContactHistory += (o, c) =>
            {
                if (c != null && c.Contact != null && c.Contact.Receiver != null)
                {
                    PeltaTro.Sms.Receiver contact = c.Contact.Receiver;
                    bool avoidReadLogs = false;
                    if (contact.Id > 0)
                    {
                        ReadByReceiver(contact.Id);
                        avoidReadLogs = true;
                    }

                    if (avoidReadLogs)
                        avoidRefresh = true;
                    if (!string.IsNullOrWhiteSpace(contact.Name))
                        ReceiverFilter = contact.Name;
                    else if (!string.IsNullOrWhiteSpace(contact.PhoneNumber))
                        ReceiverFilter = contact.PhoneNumber;
                    else
                        ReceiverFilter = contact.FirstName;
                    // Cleared again so that later edits to the filters refresh the results.
                    avoidRefresh = false;
                }
            };

            // Reloads the current sender when a local network connection comes up. While the
            // context is still -1, the idSender > 0 check in RereadAllHistory makes this do
            // nothing.
            Mailer.OnConnectionEstablished += (o, e) =>
            {
                if (e != null && e.LocalNetwork)
                {
                    RereadAllHistory(currentSenderContext);
                }
            };
        }

        /// <summary>
        /// Rebuilds every list for one sender. A non-positive id, or an id other than the
        /// established context, leaves everything as it is.
        /// </summary>
        void RereadAllHistory(int idSender)
        {
            if (idSender > 0)
            {
                if (currentSenderContext < 0 || currentSenderContext == idSender)
                {
                    try
                    {
                        // The Manager must exist before the reads, because the read methods use it
                        // to fetch data.
                        Manager = new HistoryManager(idSender);
                        ReadRecentActivity();
                        // When this assignment happens, it already runs the advanced query through
                        // the setter, since Manager is set; the explicit call below runs it again.
                        if (DateFilter == null) DateFilter = Filters[0];

                        // The context is recorded only after the recent reads succeed. If a read
                        // throws, the exception is logged and the context keeps its previous
                        // value.
                        currentSenderContext = idSender;

                        ReadAdvancedHistory();
                    }
                    catch (Exception ex)
                    {
                        SmsLogManager.Log.Error("Erreur lors de la création du contexte de l'historique de l'émetteur (idjulie) " + idSender, ex, false);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the eight recent-activity lists: reminders, then instant messages, then
        /// invitations.
        /// </summary>
        void ReadRecentActivity()
        {
            ReadReminders();
            ReadDirects();
            ReadInvitations();
        }

        /// <summary>
        /// Each window runs from one midnight to the next, inclusive at both ends, so an
        /// appointment exactly at midnight falls into two lists. For a current day D, Yesterday
        /// covers D-1 00:00 to D 00:00, Today covers D 00:00 to D+1 00:00, and Tomorrow covers D+1
        /// 00:00 to D+2 00:00.
        /// </summary>
        void ReadReminders()
        {
            if (Manager != null)
            {
                Func<SmsOrigin, bool> filter = x => x.MeetingDate >= DateTime.Now.Date.AddDays(-1) && x.MeetingDate <= DateTime.Now.Date.AddDays(0) && (x.Type == ESmsType.RappelAvecReponse || x.Type == ESmsType.RappelSansReponse || x.Type == ESmsType.RappelMultiple || x.Type == ESmsType.VcardVisio) && !x.IsDeleted;
                // Besides the IsDeleted check on each origin, this drops conversations whose last
                // sent originated message is deleted.
                Yesterday = Manager.GetRecentData(filter, x => x.MeetingDate).Select(x => new SmsConversation(x)).Where(x => !x.LastSentOriginated().IsDeleted).ToList();
                
                filter = x => x.MeetingDate >= DateTime.Now.Date.AddDays(1) && x.MeetingDate <= DateTime.Now.Date.AddDays(2) && (x.Type == ESmsType.RappelAvecReponse || x.Type == ESmsType.VcardVisio || x.Type == ESmsType.RappelSansReponse || x.Type == ESmsType.RappelMultiple) && !x.IsDeleted;
                Tomorrow = Manager.GetRecentData(filter, x => x.MeetingDate).Select(x => new SmsConversation(x)).Where(x => !x.LastSentOriginated().IsDeleted).ToList();

                filter = x => x.MeetingDate >= DateTime.Now.Date.AddDays(0) && x.MeetingDate <= DateTime.Now.Date.AddDays(1) && (x.Type == ESmsType.RappelAvecReponse || x.Type == ESmsType.VcardVisio || x.Type == ESmsType.RappelSansReponse || x.Type == ESmsType.RappelMultiple) && !x.IsDeleted;
                Today = Manager.GetRecentData(filter, x => x.MeetingDate).Select(x => new SmsConversation(x)).Where(x => !x.LastSentOriginated().IsDeleted).ToList();
            }
        }

        /// <summary>
        /// Uses the same day windows as the reminders, but only for the Invitation type and without
        /// the last-sent deletion check.
        /// </summary>
        void ReadInvitations()
        {
            if (Manager != null)
            {
                Func<SmsOrigin, bool> filter = x => x.MeetingDate >= DateTime.Now.Date.AddDays(-1) && x.MeetingDate <= DateTime.Now.Date.AddDays(0) && x.Type == ESmsType.Invitation && !x.IsDeleted;
                YesterdayInvitations = Manager.GetRecentData(filter, x => x.MeetingDate).Select(x => new SmsConversation(x)).ToList();

                filter = x => x.MeetingDate >= DateTime.Now.Date.AddDays(1) && x.MeetingDate <= DateTime.Now.Date.AddDays(2) && x.Type == ESmsType.Invitation && !x.IsDeleted;
                TomorrowInvitations = Manager.GetRecentData(filter, x => x.MeetingDate).Select(x => new SmsConversation(x)).ToList();

                filter = x => x.MeetingDate >= DateTime.Now.Date.AddDays(0) && x.MeetingDate <= DateTime.Now.Date.AddDays(1) && x.Type == ESmsType.Invitation && !x.IsDeleted;
                TodayInvitations = Manager.GetRecentData(filter, x => x.MeetingDate).Select(x => new SmsConversation(x)).ToList();
            }
        }

        void ReadDirects()
        {
            // Keeps only Libre messages sent between today's midnight and the next one.
            Func<SmsOrigin, bool> predicateInstantActivit = x => x.Type == ESmsType.Libre && x.SentAt >= DateTime.Now.Date.AddDays(0) && x.SentAt <= DateTime.Now.Date.AddDays(1) && !x.IsDeleted;

            var instant = Manager.GetRecentData(predicateInstantActivit, x => x.SentAt, true);
            var thisMorning = new List<SmsOrigin>();
            var thisAfternoon = new List<SmsOrigin>();
            DateTime midday = DateTime.Now.Date + TimeSpan.FromHours(13);
            // Messages that carry a MeetingDate are excluded. The rest are split on CreatedAt
            // rather than SentAt.
            foreach (var item in instant.Where(s => !s.MeetingDate.HasValue))
            {
                // The split point is 13:00, so a message created at 12:59 goes to ThisMorning and
                // one created at 13:00 goes to ThisAfternoon.
                if (item.CreatedAt < midday)
                    thisMorning.Add(item);
                else
                    thisAfternoon.Add(item);
            }

            ThisMorning = thisMorning.Select(x => new SmsConversation(x)).ToList();
            ThisAfternoon = thisAfternoon.Select(x => new SmsConversation(x)).ToList();
        }

        void ReadAdvancedHistory()
        {
            if (Manager != null)
            {
                // The receiver text is matched against the nom, Prénom and Téléphone columns
                // combined with OR; an empty string is passed through as is.
                Filter filter = new Filter();
                filter.Date = DateFilter.Source;
                filter.Receiver = new ReceiverFilter(new List<string>() { "nom", "Prénom", "Téléphone" }, "OR") { ReceiverKeyString = ReceiverFilter };
                filter.RemoveDeleted = !ShowDeleted;
                filter.WithRepliesOnly = ShowWithAnswersOnly;

                // For the instant-message filter, this keeps only rows without an appointment
                // date, matching the exclusion in ReadDirects.
                if ((filter.Date.FieldName != "dtRendezVous"))
                {
                    filter.Where = "dtRendezVous is null";
                }

                int counter = 0;
                int total;
                #region predicate over filter types
                // The predicate is declared as null first so the lambda can call itself. It walks
                // the Child chain and is true if any SmsOrigin in the chain has a type in
                // DateFilter.Types.
                Func<IConversationTreeItem, bool> predicateOverFilterTypes = null;
                predicateOverFilterTypes = x => (x is SmsOrigin && DateFilter.Types.Contains((x as SmsOrigin).Type))
                    || (x.Child != null && predicateOverFilterTypes(x.Child));
                #endregion
                #region status filter
                // An empty selection is treated as all statuses, so clearing every checkbox shows
                // everything rather than nothing.
                var statusFilter = Status.Any(x => x.IsSelected) ? Status.Where(y => y.IsSelected).Select(y => y.Status): Status.Select(y=>y.Status);
                #endregion

                // Rows come back newest first on the filter's date field. No type list is passed
                // here, so type, status and reply filtering happen afterwards on the client.
                SmsOriginItems = Manager.GetAdvancedHistory(filter, DateFilter.FieldName + " DESC", ChosenMaxSize, false, null, ref counter, out total)
                    .Select(x => new SmsConversation(x))
                    .Where(x => {
                        
                        if (predicateOverFilterTypes(x))
                        {
                            // A conversation passes if any of its originated messages has an
                            // accepted status.
                            if (x.ToOriginatedList().Any(y => statusFilter.Contains(y.Status)))
                            {
                                if (!ShowWithAnswersOnly)
                                    return true;
                                else return x.HasReplies();
                            }
                        }
                        return false;
                    })
                    .ToList();
            }
        }

        /// <summary>
        /// Searches by client id instead of name text. It uses the current DateFilter's range and
        /// passes its Types to the query, and it applies no status or reply filtering.
        /// </summary>
        void ReadByReceiver(int id)
        {
            if ((id > 0) && Manager != null)
            {
                Filter filter = new Filter();
                filter.Date = DateFilter.Source;
                filter.RemoveDeleted = !ShowDeleted;

                filter.Receiver = new ReceiverFilter("idClient") { ReceiverId = id };

                int counter = 0;
                int total;
                SmsOriginItems = Manager.GetAdvancedHistory(filter, DateFilter.FieldName + " DESC", ChosenMaxSize, false, DateFilter.Types, ref counter, out total)
                    .Select(x => new SmsConversation(x))
                    .ToList();
            }
        }
    }
}
