// Stand-in for Telerik UI for WPF: the time picker, a drop-down of the times of the day between
// its start and end time, one each TimeInterval; the selected value is the time on today's date.
using System;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadTimePicker : ComboBox
    {
        private TimeSpan _startTime = TimeSpan.Zero;
        private TimeSpan _endTime = TimeSpan.FromHours(24);
        private TimeSpan _timeInterval = TimeSpan.FromMinutes(30);

        public RadTimePicker()
        {
            FillTimes();
        }

        /// <summary>The first time offered.</summary>
        public TimeSpan StartTime
        {
            get { return _startTime; }
            set { _startTime = value; FillTimes(); }
        }

        /// <summary>The times offered stop before this one.</summary>
        public TimeSpan EndTime
        {
            get { return _endTime; }
            set { _endTime = value; FillTimes(); }
        }

        public TimeSpan TimeInterval
        {
            get { return _timeInterval; }
            set { _timeInterval = value; FillTimes(); }
        }

        /// <summary>The date and time picked, or null.</summary>
        public new DateTime? SelectedValue
        {
            get { return SelectedItem as DateTime?; }
            set { SelectedItem = value; }
        }

        /// <summary>The time of day picked, or null.</summary>
        public TimeSpan? SelectedTime
        {
            get { return SelectedValue?.TimeOfDay; }
            set { SelectedValue = value.HasValue ? DateTime.Today + value.Value : (DateTime?)null; }
        }

        private void FillTimes()
        {
            var selected = SelectedValue;
            Items.Clear();
            if (_timeInterval <= TimeSpan.Zero)
                return;
            for (var time = _startTime; time < _endTime; time += _timeInterval)
                Items.Add(DateTime.Today + time);
            if (selected.HasValue && Items.Contains(selected.Value))
                SelectedItem = selected.Value;
        }
    }
}
