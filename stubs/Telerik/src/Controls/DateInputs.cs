// Stand-in for Telerik UI for WPF: the masked date input and the calendar.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadMaskedDateTimeInput : TextBox
    {
    }

    public class RadCalendar : Calendar
    {
        public event SelectionChangedEventHandler SelectionChanged;

        protected override void OnSelectedDatesChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectedDatesChanged(e);
            SelectionChanged?.Invoke(this, e);
        }
    }
}
