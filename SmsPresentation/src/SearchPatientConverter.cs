/*
 * Shows all-digit search text as a formatted phone number and turns dotted input back into bare
 * digits; other values pass through unchanged.
 */
using CalbeVo.Helpers;
using Cyvelix.Presentation.Converters;
using System;
using System.Globalization;
using System.Windows.Data;

namespace OblaDor.Sms.Presentation
{
    public class SearchPatientConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = value;

            string sValue = value as string;
            if (!string.IsNullOrWhiteSpace(sValue))
            {
                // Formatting is delegated to PhoneNumberConverter and applied only when
                // ApplicationHelper.IsDigitsOnly accepts the string.
                if (ApplicationHelper.IsDigitsOnly(sValue))
                {
                    result = (string)new PhoneNumberConverter().Convert(sValue, typeof(string), null, culture);
                }

                return result;
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string sValue = value as string;
            if (!string.IsNullOrWhiteSpace(sValue))
            {
                // Dots are stripped first, so "12.34.56" comes back as "123456". If the result
                // still fails the digit check, the original text is returned.
                string res = sValue.Replace(".","");
                if (ApplicationHelper.IsDigitsOnly(res))
                {
                    return res;
                }
            }

            return value;


        }

   }

}
