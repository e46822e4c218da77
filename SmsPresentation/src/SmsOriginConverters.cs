/*
 * Display converters for SmsOrigin data: one builds an identity label from name and first name,
 * falling back to the formatted target phone number, and one totals the replies across a list of
 * SmsConversation objects as text. Values of any other type pass through, and both ConvertBack
 * methods return their input unchanged.
 */
using PeltaTro.Extensions;
using PeltaTro.Sms;
using Cyvelix.Presentation.Converters;
using OblaDor.Sms.Presentation.ViewModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
namespace OblaDor.Sms.Presentation {
    public class SmsOriginIdentityConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var val = value as SmsOrigin;
            if (val != null) {
                string result = "";
                // Name comes before FirstName here, so Name "B" with FirstName "A" gives "B A"; a
                // Name with no FirstName keeps a trailing space, e.g. "B ".
                if (!String.IsNullOrWhiteSpace(val.Name)) {
                    result += val.Name + " ";
                }
                if (!String.IsNullOrWhiteSpace(val.FirstName)) {
                    result += val.FirstName;
                }
                if (result == "")
                    result = (string)new PhoneNumberConverter().Convert(val.TargetPhoneNumber, typeof(string), null, culture);
                return result;
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return value;
        }
    }

    public class SmsOriginTotalAnswersConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var val = value as List<SmsConversation>;
            if (val != null) {
                int nbOfAnswers = 0;
                // Null entries are skipped; three conversations with 2, 0 and 1 replies give "3",
                // and an empty list gives "0".
                val.ForEach(x => {
                    if (x != null)
                        nbOfAnswers += x.TotalRepliesInConversation();
                });
                return $"{nbOfAnswers}";
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return value;
        }
    }
}
