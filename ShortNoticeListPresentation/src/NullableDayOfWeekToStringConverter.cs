/*
 * One-way binding converter that shows a nullable DayOfWeek as a French day name. A null value
 * gets the all-days label.
 */
using System;
using System.Globalization;
using PeltaTro.OblaDor;
using System.Windows.Data;

namespace ShortNoticeList
{
    public class NullableDayOfWeekToStringConverter : IValueConverter
    {
       public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null means no specific day, so the all-days label is shown.
            if(value==null)
            {
                return "Tous les jours";
            }
            try
            {
                // A value that cannot be unboxed as DayOfWeek, such as a string, throws here and
                // is shown through its own ToString in the catch.
                switch((DayOfWeek) value)
                {
                    case DayOfWeek.Sunday:
                        return "Dimanche";
                    case DayOfWeek.Monday:
                        return "Lundi";
                    case DayOfWeek.Tuesday:
                        return "Mardi";
                    case DayOfWeek.Wednesday:
                        return "Mercredi";
                    case DayOfWeek.Thursday:
                        return "Jeudi";
                    case DayOfWeek.Friday:
                        return "Vendredi";
                    case DayOfWeek.Saturday:
                        return "Samedi";
                }
                // A number outside the seven named days, such as (DayOfWeek)9, falls through to
                // here and shows the Monday label.
                return "Lundi";
            }
            catch   
            {
                return value.ToString();
            }
        }

        /// <summary>
        /// Only one-way binding is supported; converting back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("NullableDayOfWeekToStringConverter.ConvertBack");
        }
    }
}
