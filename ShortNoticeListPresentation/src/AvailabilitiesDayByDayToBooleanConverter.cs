/*
 * Binding converter that reads the all-days availability flag from a day-by-day availability and
 * inverts it.
 */
using System;
using System.Globalization;
using System.Linq;
using ShortNoticeList.Presentation.Model;
using System.Windows.Data;

namespace ShortNoticeList
{
    public class AvailabilitiesDayByDayToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var availability = value as AvailabilityByDay;

            // The lookup runs only when there are exactly eight items. It takes the first item
            // whose Day is null and returns the inverse of its IsAvailable.
            if(availability!=null && availability.Items!=null && availability.Items.Count== 8)
            {
                var daily = availability.Items.FirstOrDefault(x => !x.Day.HasValue);

                if(daily != null)
                {
                    return !daily.IsAvailable;
                }
            }

            // Any other input, including null or a list of another size, is handed back unchanged
            // rather than as a boolean.
            return value; 
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
