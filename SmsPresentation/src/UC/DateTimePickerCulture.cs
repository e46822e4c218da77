/*
 * A French culture whose short date pattern shows the day, the full month name and a four-digit
 * year.
 */
using System.Globalization;

namespace OblaDor.Sms.Presentation.UC
{
    public class DateTimePickerCulture : CultureInfo
    {
        public DateTimePickerCulture()
            : base("fr")
        {
            DateTimeFormat.ShortDatePattern = "dd MMMM yyyy";
        }
    }
}
