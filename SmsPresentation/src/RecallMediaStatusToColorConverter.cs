/*
 * Turns an EMediaStatus into a SolidColorBrush for one-way bindings. The status is read either
 * from a grid filter entry or from a RecallProcessDetailViewModel row. A new brush is built on
 * every call.
 */
using PeltaTro.Extensions;
using PeltaTro.OblaDor;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using OblaDor.Sms.Presentation.ViewModel;

namespace OblaDor.Sms.Presentation
{
    public class RecallMediaStatusToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The default RGB 0,0,0 is kept for statuses not listed below and whenever reading the
            // status throws.
            Color result = Color.FromRgb(0, 0, 0);

            try
            {
                EMediaStatus status;
                if (value is Telerik.Windows.Controls.GridView.DistinctValueViewModel)
                {
                    status = (EMediaStatus)((Telerik.Windows.Controls.GridView.DistinctValueViewModel)value).RawValue;
                }
                else
                {
                    // A value that is not a RecallProcessDetailViewModel becomes null here, so
                    // reading ContactPointStatus throws and the catch leaves the default color.
                    status = (value as RecallProcessDetailViewModel).ContactPointStatus;
                }
                switch (status)
                {
                    case EMediaStatus.Received:
                        //#28a701
                        result = (Color)ColorConverter.ConvertFromString("#28a701");
                        break;
                    case EMediaStatus.Cancelled:
                        //#9ad1ff
                        result = (Color)ColorConverter.ConvertFromString("#9ad1ff");
                        break;
                    case EMediaStatus.Created:
                    // Created, WaitingSending, Failed and Sended all parse the same color string,
                    // so they cannot be told apart by color.
                    case EMediaStatus.WaitingSending:
                        //#e81414
                        result = (Color)ColorConverter.ConvertFromString("#e81414");
                        break;
                    case EMediaStatus.Failed:
                        //#e81414
                        result = (Color)ColorConverter.ConvertFromString("#e81414");
                        break;
                    case EMediaStatus.Sended:
                        //#e81414
                        result = (Color)ColorConverter.ConvertFromString("#e81414");
                        break;
                }
            }
            catch { }

            return new SolidColorBrush(result);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
