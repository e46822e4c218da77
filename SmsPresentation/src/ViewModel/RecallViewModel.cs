using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CalbeVo.Diagnostic;
using Cyvelix.WebApi.Client.Services;
using GalaSoft.MvvmLight.Messaging;
using OblaDor.Sms.XClient.Service;
using PeltaTro.OblaDor;

namespace OblaDor.Sms.Presentation.ViewModel
{
    /// <summary>
    /// View model of the recall page (UCFRecallPage): the monthly statistics of the current sender
    /// (the practitioner) and the recalls of the chosen month (UCFRecallAdvanced), on which contact
    /// points are created or removed and recalls cancelled, all through the recall service.
    /// </summary>
    public class RecallViewModel : Notifier
    {
        private readonly IRecallService _recallService;
        private readonly ILogManager _logger;

        private int _practitionerPosition = -1;
        private DateTime _month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        private RecallSettings _settings = new RecallSettings();

        public RecallViewModel(IRecallService recallService, ILogManager logger)
        {
            _recallService = recallService;
            _logger = logger;

            ShowDetailsByMonthCommand = new RelayCommand(o =>
            {
                var stats = o as RecallStatisticsByMonth;
                if (stats == null) return;
                Month = stats.Months;
                Messenger.Default.Send(new OnShowDetailsByMonth { Month = Month });
            });

            Mailer.OnSenderChanged += (object o, OnSenderContextChangedEventArgs e) =>
            {
                if (e != null && e.Sender != null)
                {
                    _practitionerPosition = e.Sender.IdCyvelix;
                    var _ = ReloadAsync();
                }
            };
        }

        /// <summary>
        /// The recall statistics of the practitioner, month by month.
        /// </summary>
        public ObservableCollection<RecallStatisticsViewModel> Statistics { get; } = new ObservableCollection<RecallStatisticsViewModel>();

        /// <summary>
        /// The recalls due in Month, one row each.
        /// </summary>
        public ObservableCollection<RecallProcessDetailViewModel> Details { get; } = new ObservableCollection<RecallProcessDetailViewModel>();

        /// <summary>
        /// The month whose recalls are listed (its first day); choosing another lists its recalls.
        /// </summary>
        public DateTime Month
        {
            get { return _month; }
            set
            {
                var month = new DateTime(value.Year, value.Month, 1);
                if (month == _month) return;
                _month = month;
                Notify("Month");
                var _ = LoadDetailsAsync();
            }
        }

        /// <summary>
        /// Lists the recalls of the statistics row given as parameter and shows them.
        /// </summary>
        public ICommand ShowDetailsByMonthCommand { get; private set; }

        private async Task ReloadAsync()
        {
            try
            {
                _settings = await _recallService.GetSettingsByPractitionerOrDefaultAsync(_practitionerPosition);
                var stats = await _recallService.GetStatistictsByMonthAsync(_practitionerPosition) ?? new List<RecallStatisticsByMonth>();
                Statistics.Clear();
                foreach (var s in stats.OrderBy(x => x.Months))
                    Statistics.Add(new RecallStatisticsViewModel(s));
            }
            catch (Exception ex)
            {
                _logger?.Error("Echec de la lecture des statistiques de rappel", ex);
            }
            await LoadDetailsAsync();
        }

        /// <summary>
        /// Lists again the recalls of Month; a list asked for another month meanwhile is dropped.
        /// </summary>
        private async Task LoadDetailsAsync()
        {
            var month = _month;
            var position = _practitionerPosition;
            if (position < 0) return;
            try
            {
                var processes = await _recallService.GetProcessesAsync(position, month, month.AddMonths(1).AddDays(-1), bindMedia: true);
                if (month != _month || position != _practitionerPosition) return;
                foreach (var row in Details)
                    row.PropertyChanged -= Row_PropertyChanged;
                Details.Clear();
                foreach (var p in (processes ?? new List<RecallProcess>()).OrderBy(x => x.RecallEntry?.RecallDate_locale))
                {
                    var row = new RecallProcessDetailViewModel(p, _settings);
                    row.PropertyChanged += Row_PropertyChanged;
                    Details.Add(row);
                }
                SendSelectionState();
            }
            catch (Exception ex)
            {
                _logger?.Error("Echec de la lecture des rappels du mois", ex);
                Flash.Error("Impossible d'accéder aux données");
            }
        }

        private void Row_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected")
                SendSelectionState();
        }

        /// <summary>
        /// Tells the list whether all, none (false) or some (null) of its selectable rows are selected.
        /// </summary>
        private void SendSelectionState()
        {
            var selectable = Details.Where(x => x.IsSelectable).ToList();
            bool? state = selectable.Count > 0 && selectable.All(x => x.IsSelected) ? true
                : selectable.Any(x => x.IsSelected) ? (bool?)null : false;
            Messenger.Default.Send(new OnProcessEntrySelectionChanged { SelectionState = state });
        }

        /// <summary>
        /// Creates the contact points of each recall given; each row gets the points created.
        /// </summary>
        public async Task CreateAllMissingContactPointsAsync(IEnumerable<RecallProcessDetailViewModel> rows)
        {
            Messenger.Default.Send(new OnCreateRecallContactPoints { Running = true });
            try
            {
                foreach (var row in rows.ToList())
                {
                    var created = await _recallService.CreateContactPointsAsync(row.Entity);
                    if (created == null)
                        throw new InvalidOperationException($"Echec de la création des points de contact du rappel {row.RecallProcessId}");
                    row.IsSelected = false;
                    row.RecallContactPoints = row.RecallContactPoints.Concat(created).ToList();
                }
            }
            finally
            {
                Messenger.Default.Send(new OnCreateRecallContactPoints { Running = false });
            }
        }

        /// <summary>
        /// Removes the contact points of each recall given; the server keeps those it can no longer
        /// take back.
        /// </summary>
        public async Task RemoveAllContactPointsAsync(IEnumerable<RecallProcessDetailViewModel> rows)
        {
            Messenger.Default.Send(new OnRemoveRecallContactPoints { Running = true });
            try
            {
                foreach (var row in rows.ToList())
                {
                    var kept = new List<RecallContactPoint>();
                    foreach (var point in row.RecallContactPoints)
                    {
                        if (await _recallService.RemoveContactPointAsync(point) != true)
                            kept.Add(point);
                    }
                    row.IsSelected = false;
                    row.RecallContactPoints = kept;
                }
            }
            finally
            {
                Messenger.Default.Send(new OnRemoveRecallContactPoints { Running = false });
            }
        }

        /// <summary>
        /// Cancels the recalls given; those the server cancelled leave the list.
        /// </summary>
        public async Task CancelRecallsAsync(IEnumerable<RecallProcessDetailViewModel> rows)
        {
            Messenger.Default.Send(new OnCancelRecalls { Running = true });
            try
            {
                var list = rows.ToList();
                var cancelled = await _recallService.CancelProcessesAsync(list.Select(x => x.RecallProcessId).ToArray());
                if (cancelled == null)
                    throw new InvalidOperationException("Echec de l'annulation des rappels");
                foreach (var row in list.Where(x => cancelled.Contains(x.RecallProcessId)))
                {
                    row.PropertyChanged -= Row_PropertyChanged;
                    Details.Remove(row);
                }
                SendSelectionState();
            }
            finally
            {
                Messenger.Default.Send(new OnCancelRecalls { Running = false });
            }
        }
    }
}
