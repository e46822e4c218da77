/*
 * Turns a Receiver into a one-line display label: first name and name when present, else the name,
 * else the formatted phone number. Any other value passes through unchanged, and ConvertBack
 * returns its input as is.
 */
using CalbeVo.Helpers;
using PeltaTro.Sms;
using Cyvelix.Presentation.Converters;
using OblaDor.Sms.Framework;
using System;
using System.Globalization;
using System.Windows.Data;
namespace OblaDor.Sms.Presentation {
    public class ReceiverToBasicInformationConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var val = value as Receiver;
            if (val != null) {
                string result = "";
                // First name wins: FirstName "A" with Name "B" gives "A B", while a blank Name
                // leaves just "A" with no trailing space.
                if (!String.IsNullOrWhiteSpace(val.FirstName)) {
                    result += val.FirstName;
                    if (!String.IsNullOrWhiteSpace(val.Name)) {
                        result += " " + val.Name;
                    }
                } else if (!String.IsNullOrWhiteSpace(val.Name)) {
                    result += val.Name;
                } else {
                    try {
                        var formattedPhoneNumber = (string)new PhoneNumberConverter().Convert(val.PhoneNumber, typeof(string), null, culture);
                        result += formattedPhoneNumber;
                    } catch (Exception e) {
                        // A failing phone conversion is logged and the label stays empty instead
                        // of breaking the binding.
                        SmsLogManager.Log.Error("Erreur de conversion manuelle d'un champ numéro de téléphone", e);
                    }
                }
                return result;
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return value;
        }
    }
}
