/*
 * Converts a PanierDeSoin value into its display name for bindings; GetNomFromPanier is also
 * public for code that needs the name outside a binding.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using AssistantBiblioCCAMLib.Models;

namespace AssistantBiblioCCAMLib.Converters
{
    /// <summary>Name shown for a care basket ("100% Santé", "Modéré", "Libre", "CSS"; nothing for Aucun).</summary>
    public class PanierNomConverter : IValueConverter
    {
        public static string GetNomFromPanier(PanierDeSoin panier)
        {
            // Aucun and any value not listed fall to default and give an empty name.
            switch (panier)
            {
                case PanierDeSoin.Sante100: return "100% Santé";
                case PanierDeSoin.Modere: return "Modéré";
                case PanierDeSoin.Libre: return "Libre";
                case PanierDeSoin.CSS: return "CSS";
                default: return string.Empty;
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a PanierDeSoin, null included, shows as an empty string.
            return value is PanierDeSoin panier ? GetNomFromPanier(panier) : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
