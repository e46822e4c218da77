/*
 * Builds a display string from a PersonBaseResource as civility, name and first name separated by
 * single spaces.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Cyvelix.WebApi.Client.Resources;

namespace ShortNoticeList
{
    /// <summary>
    /// Convertisseur pour la conversion d'une personne en chaine
    /// </summary>
    public class PersonResourceDescriptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var person = value as PersonBaseResource;
            // Null-conditional access yields null parts, which concatenate as empty strings. Null
            // or non-person input therefore produces two spaces rather than null, and a person
            // with no civility gives " Name FirstName".
            return person?.Civility + " " + person?.Name + " " + person?.FirstName;
        }
        public object ConvertBack (object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hands the string back untouched; no person object is rebuilt.
            return value;
        }

    }
}
