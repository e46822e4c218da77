using System;
using System.Globalization;

namespace AssistantBiblioCCAMLib.Extensions
{
    /// <summary>
    /// String forms the assistant compares and shows: codes and labels in their minimal form,
    /// family colours, care dates typed by the user.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Lower-case form without the surrounding blanks, used on both sides of code and label
        /// comparisons ("HBMD038 " and "hbmd038" compare equal); null stays null.
        /// </summary>
        public static string MinimalForm(this string value)
        {
            return value?.Trim().ToLowerInvariant();
        }

        /// <summary>Text without its accents ("é" becomes "e"), as CalbeVo's string extensions give it.</summary>
        public static string RemoveDiacritics(this string value)
        {
            return CalbeVo.Extensions.StringExtensions.RemoveDiacritics(value);
        }

        /// <summary>
        /// HTML colour (#RRGGBB) drawn from the text, the same text always giving the same colour
        /// (a family shown with no colour of its own).
        /// </summary>
        public static string ToHtmlColor(this string value)
        {
            int hash = 17;
            foreach (char c in value ?? string.Empty)
                hash = unchecked(hash * 31 + c);
            return "#" + (hash & 0xFFFFFF).ToString("X6");
        }

        /// <summary>
        /// Reads a date typed in the given culture (short date such as 25/12/2020); false, with a
        /// null date, when the text is no date.
        /// </summary>
        public static bool StringToDate(this string value, out DateTime? date, CultureInfo culture)
        {
            date = null;
            DateTime result;
            if (DateTime.TryParse(value, culture ?? CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out result))
                date = result;
            return date.HasValue;
        }
    }
}
