/*
 * Converts an EMedia value to its French display label for one-way bindings; ConvertBack is not
 * supported.
 */
using PeltaTro.Extensions;
using PeltaTro.OblaDor;
using System;
using System.Globalization;
using System.Windows.Data;
using OblaDor.Sms.Presentation.ViewModel;

namespace OblaDor.Sms.Presentation
{
    public class MediaToDescriptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                EMedia media;
                // Grid filter entries arrive wrapped in a DistinctValueViewModel, whose RawValue
                // holds the EMedia; other values are cast directly.
                if (value is Telerik.Windows.Controls.GridView.DistinctValueViewModel)
                {
                    media = (EMedia)((Telerik.Windows.Controls.GridView.DistinctValueViewModel)value).RawValue;
                }
                else
                {
                    media = (EMedia)value;
                }
                switch (media)
                {
                    case EMedia.SMS:
                        return "Sms";
                    case EMedia.Email:
                        return "Email";
                    case EMedia.Postal:
                        return "Courrier postal";
                }
            }
            catch { };

            // Reached for unlisted media and, through the swallowed exception, for values that are
            // not EMedia, null included.
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
