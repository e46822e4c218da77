/*
 * Colours short-notice entries by the whole days left before their local target date: seven or
 * more is valid, three to six is a warning, zero to two is almost out of time, and anything below
 * that is out of time. Items that are not entries get the valid style.
 */
using System.Windows;
using System.Windows.Controls;
using ShortNoticeList.Model;

namespace ShortNoticeList.Uc
{
    public class ShortNoticeListStyleSelector : StyleSelector
    {
        public Style ShortNoticeListValid { get; set; }
        public Style ShortNoticeListWarning { get; set; }
        public Style ShortNoticeListAlmostOutOfTime { get; set; }
        public Style ShortNoticeListOutOfTime { get; set; }
        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is EntryResource)
            {
				EntryResource entry = item as EntryResource;
				// TimeSpan.Days truncates toward zero, so an entry 12 hours overdue still counts
				// as day 0, and only a full day late reaches the out-of-time style.
				System.TimeSpan ticks = System.TimeSpan.FromTicks(entry.TargetDate_locale.Ticks - System.DateTime.Now.Ticks);
				if (ticks.Days >= 7)
					return this.ShortNoticeListValid;
				else if (ticks.Days >= 3 && ticks.Days < 7)
					return this.ShortNoticeListWarning;
				else if (ticks.Days >= 0 && ticks.Days < 3)
					return this.ShortNoticeListAlmostOutOfTime;
				else return this.ShortNoticeListOutOfTime;
            }
			else return this.ShortNoticeListValid;
		}
    }
}
