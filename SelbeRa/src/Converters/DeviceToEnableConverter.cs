using SelbeRa.Models;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace SelbeRa.Converters
{
    /// <summary>
    /// Exposes a Device's available flag for binding to a bool property such as IsEnabled.
    /// </summary>
    public class DeviceToEnableConverter : MarkupExtension, IValueConverter
    {
        private static DeviceToEnableConverter _converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter == null)
                _converter = new DeviceToEnableConverter();
            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only bool targets are served; any other target type gets null. A null or non-Device
            // value gives false, so the control stays disabled.
            if (targetType != typeof(bool))
                return null;

            if (value != null)
            {
                // Si device present alors return on le Flag available
                if (value is Device)
                    return (value as Device).available;
            }

            // Je retourn false comme cela je considere que si aucun device on a le droit de bind... c'est une erreur le bouton doit etre disable
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

    }
}
