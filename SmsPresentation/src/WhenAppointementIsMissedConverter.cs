/*
 * Holds two converters. One maps Telerik filter operators to French labels and back; the other
 * passes or inverts a bool depending on an ERadioMissed converter parameter.
 */
using OblaDor.Sms.Presentation.UC;
using System;
using System.Globalization;
using System.Windows.Data;

namespace OblaDor.Sms.Presentation
{
    public class FilterOperatorToDescriptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                switch ((Telerik.Windows.Data.FilterOperator)value)
                {
                    case Telerik.Windows.Data.FilterOperator.StartsWith:
                        return "commence par";
                    case Telerik.Windows.Data.FilterOperator.Contains:
                        return "contient";
                }
            }
            catch { };

            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var res = Telerik.Windows.Data.FilterOperator.StartsWith;
            try
            {
                // Any text other than "contient", null included, gives StartsWith; a non-string
                // value throws into the catch and also gives StartsWith.
                if ((string)value == "contient") res = Telerik.Windows.Data.FilterOperator.Contains;
            }
            catch { };
            return res;
        }
    }

    public class AfterWhichTimeAppointementIsMissedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                bool v = (bool)value;

                // Two bindings to the same bool, one with ERadioMissed.In and one with another
                // value, always see opposite values. For example, true shows as true in the first
                // and false in the second.
                if (((ERadioMissed)parameter) == ERadioMissed.In)
                {
                    return v;
                }
                else
                {
                    return !v;
                }
            }
            catch { }

            // Returned unchanged when value is not a bool or parameter is not an ERadioMissed,
            // null included, since the casts throw.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                bool v = (bool)value;


                // Inverting twice restores the original value, so converting back uses the same
                // rule as Convert.
                if (((ERadioMissed)parameter) == ERadioMissed.In)
                {
                    return v;
                }
                else
                {
                    return !v;
                }
            }
            catch { }

            return value;
        }
    }

}
