/*
 * Two binding converters for search input. One shows a digits-only receiver query as a formatted
 * phone number and turns dot-separated digits back into plain digits; the other maps EDateFilter
 * values to display text through DateFilter.ToString and parses text back into the enum.
 */
using CalbeVo.Helpers;
using Cyvelix.Presentation.Converters;
using OblaDor.Sms.Framework;
using System;
using System.Globalization;
using System.Windows.Data;
namespace OblaDor.Sms.Presentation {
    public class SearchReceiverConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            object retour = value;
            var val = value as string;
            if (!String.IsNullOrWhiteSpace(val)) {
                if (ApplicationHelper.IsDigitsOnly(val)) {
                    retour = (string)new PhoneNumberConverter().Convert(val, typeof(string), null, culture);
                }
                return retour;
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            var val = value as string;
            if (!String.IsNullOrWhiteSpace(val)) {
                // Dots are the only separators removed, so "01.23.45" comes back as "012345",
                // while text with spaces, letters or other marks returns unchanged.
                string digits = val.Replace(".", "");
                if (ApplicationHelper.IsDigitsOnly(digits)) {
                    return digits;
                }
            }
            return value;
        }
    }
    public class DateFilterToTextConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            string result = "";
            if(value is EDateFilter) {
                result = DateFilter.ToString((EDateFilter)value);
            }
            return result;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            // Compares only the simple type name and parses the value's text as an EDateFilter
            // member name; Enum.Parse throws on text naming no member, and any other target type
            // gets an empty string.
            if (targetType.Name == "EDateFilter") {
                return Enum.Parse(typeof(EDateFilter), value.ToString());
            }
            return "";
        }
    }
}
