using System;
using System.Windows;
using System.Windows.Data;

namespace LordaLin.Converters
{
    /// <summary>
    /// Convert la pr?sence d'un contenu pour un ContentControl (en accord avec son DefaultContentTemplate
    /// Pour que ?a fonctionne, le converter doit ?tre en OneWay car en TwoWay va chercher ? modifier la propri?t? convertie ... 
    /// </summary>
    public class ContentControlDefaultContentVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The inversion flag is set only by a boxed int equal to 1. A string "1", such as one
            // written as a plain XAML ConverterParameter, leaves it off.
            bool inverse = parameter is int && ( (int)parameter == 1);
            if (value !=null)
            {
                // An empty or whitespace string counts as no content, the same as null, so the
                // default content is shown.
                if (value is string chaine && string.IsNullOrWhiteSpace(chaine))
                    return inverse ?  Visibility.Collapsed : Visibility.Visible;
                else
                    if (value is FrameworkElement elem )
                    return elem.Visibility == Visibility.Visible && !inverse? Visibility.Collapsed : Visibility.Visible;
                // Any other non-null value counts as real content, so the default content is
                // collapsed.
                return inverse ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                return inverse ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
