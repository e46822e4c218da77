using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;

namespace ShortNoticeList.Presentation.Model
{
    /// <summary>
    /// The availabilities of an entry laid out day by day for the editor: one item for the whole
    /// week (no day) and one for each day.
    /// </summary>
    public class AvailabilityByDay : ObservableObject
    {
        public int EntryAvailabilityId { get; set; }
        public int EntryId { get; set; }
        public int CabinetId { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }

        private List<AvailabilityByDayItem> _items;
        public List<AvailabilityByDayItem> Items
        {
            get { return _items; }
            set { Set(ref _items, value); }
        }
    }

    /// <summary>
    /// One day (or the whole week when Day is null): whether the patient is available and between
    /// which hours.
    /// </summary>
    public class AvailabilityByDayItem : ObservableObject
    {
        private bool _isAvailable;
        private TimeSpan? _from;
        private TimeSpan? _to;

        public DayOfWeek? Day { get; set; }

        public bool IsAvailable
        {
            get { return _isAvailable; }
            set { Set(ref _isAvailable, value); }
        }

        public TimeSpan? From
        {
            get { return _from; }
            set { Set(ref _from, value); }
        }

        public TimeSpan? To
        {
            get { return _to; }
            set { Set(ref _to, value); }
        }
    }
}
