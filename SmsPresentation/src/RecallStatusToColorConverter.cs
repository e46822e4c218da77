/*
 * Turns an ERecallProcessStatus into a SolidColorBrush. The status comes from a grid filter entry
 * or from calling GetRecallStatus on a row's Entity. Each of the four listed statuses has its own
 * color string, and a new brush is returned on every call.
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
    public class RecallStatusToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Kept for unlisted statuses. It is also kept whenever the value is neither a filter
            // entry nor a row with an Entity, since those throw into the empty catch.
            Color result = Color.FromRgb(0, 0, 0);

            try
            {
                ERecallProcessStatus status;
                if (value is Telerik.Windows.Controls.GridView.DistinctValueViewModel)
                {
                    status = (ERecallProcessStatus)((Telerik.Windows.Controls.GridView.DistinctValueViewModel)value).RawValue;
                }
                else
                {
                    status = (value as RecallProcessDetailViewModel).Entity.GetRecallStatus();
                }
                switch (status)
                {
                    case ERecallProcessStatus.Honored:
                        //#28a701
                        result = (Color)ColorConverter.ConvertFromString("#28a701");
                        break;
                    case ERecallProcessStatus.Assigned:
                        //#9ad1ff
                        result = (Color)ColorConverter.ConvertFromString("#9ad1ff");
                        break;
                    case ERecallProcessStatus.ToDo:
                        //#cdfdbe
                        result = (Color)ColorConverter.ConvertFromString("#cdfdbe");
                        break;
                    case ERecallProcessStatus.Failed:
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
