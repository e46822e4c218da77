/*
 * Decides whether a chart element is shown under the current schema filter. The element's
 * NomSchema and the filter's NomSchema come in as two bound values. The element is visible when
 * its schema is in the set that the filter allows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using SchemaDentaireVectoriel.Model;

namespace SchemaDentaireVectoriel.Converter
{
    [Obfuscation(Exclude = true)] // Type instread by XAMP
    public class SchemaFilterElementVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            if (values.Count() == 2)
            {
                object value = values[0];
                if (value is NomSchema nomSchema1)
                {
                    value = values[1];
                    if (value is NomSchema nomSchema2)
                    {
                        // An element with schema Indefini is always collapsed; otherwise the
                        // allowed set is the filter itself plus Tampon, widened below for some
                        // filters.
                        if (nomSchema1 == NomSchema.Indefini) return Visibility.Collapsed;
                        List<NomSchema> visibleNomSchemas = new List<NomSchema>() { nomSchema2, NomSchema.Tampon };
                        // Filter Actuel also allows Initial, and OCIldap or IPMldap also allow
                        // Initial and Actuel: with filter Actuel, an Initial element is Visible
                        // and an IPMldap one is Collapsed.
                        switch (nomSchema2)
                        {
                            case NomSchema.Actuel:
                                visibleNomSchemas.Add(NomSchema.Initial);
                                break;
                            case NomSchema.OCIldap:
                            case NomSchema.IPMldap:
                                visibleNomSchemas.Add(NomSchema.Initial);
                                visibleNomSchemas.Add(NomSchema.Actuel);
                                break;
                        }
                        return visibleNomSchemas.Contains(nomSchema1) ? Visibility.Visible : Visibility.Collapsed;
                    }
                }
            }
            // A wrong count, or a value that is not a NomSchema, collapses the element.
            return Visibility.Collapsed;
        }

        // Called from XAML parsing engine to convert BindingSource from Target Type
        public object[] ConvertBack(object value, Type[] targetTypes, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
