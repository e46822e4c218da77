using System;
using System.Globalization;
using System.Windows.Data;

namespace AssistantBiblioCCAMLib.Converters
{
    /// <summary>
    /// Passes all bound values through as a fresh array, so a command parameter can receive several
    /// bindings at once.
    /// </summary>
    class EmptyMultiValueConverter : IMultiValueConverter
    {
        /// <summary>
        ///     Converts the specified values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Clone returns a shallow copy, so the array given to the target is not the one WPF
            // reuses for the binding.
            return values.Clone();
        }

        /// <summary>
        ///     Converts the back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetTypes">The target types.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        /// <exception cref="NotImplementedException"></exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
