/*
 * Turns bound data into brushes, labels and styles for the dental chart. ColorCalculator and
 * DentActeColorCalculator pull a base color toward one or two overlay colors by a fraction.
 * DentActeGraphNameConverter labels a tooth by the graphic code of its first displayed act, and
 * DentContourStyleSelector picks one of three outline styles from three flags. The blending
 * converters read overlay colors and opacities from properties set in XAML and clamp those
 * opacities in place on each call. Each conversion is one-way, and ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace SchemaDentaireVectoriel.Converter
{
    /// <summary>
    /// Single-binding blend: the bound value is the base color, and OverlappingColor and Opacity
    /// decide how far it is pulled toward the overlay, giving a new SolidColorBrush on each call.
    /// </summary>
    [Obfuscation(Exclude = true)] // Type instread by XAMP
    public class ColorCalculator : IValueConverter
    {
        // The overlapping color. Transparent for no overlapping.
        public Color OverlappingColor { get; set; }

        // Opacity
        public double Opacity { get; set; }

        // Called from XAML parsing engine to convert BindingSource from XAML to ValueType. 
        public object Convert(object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // A value above 1 is written back into the property, so the clamp lasts for later
            // calls; the opacity then acts as the fraction of the way from the base color to
            // OverlappingColor.
            if (Opacity > 1) Opacity = 1;
            // A Color is used as it is, a string is parsed by ColorConverter (a string that does
            // not parse is not caught here), and anything else, null included, falls back to
            // Colors.Transparent, whose RGB channels are all 255.
            Color color0 = value is Color ? (Color)value : (value as string != null ? (Color)ColorConverter.ConvertFromString((value as string)) : Colors.Transparent);
            // Linear blend per channel: with base R 200, overlay R 0 and Opacity 0.5, red = 200 +
            // (0 - 200) * 0.5 = 100; Opacity 0 keeps the base and 1 gives the overlay, and the
            // overlay's alpha is never read.
            double red = color0.R + ((OverlappingColor.R - color0.R) * Opacity);
            double green = color0.G + ((OverlappingColor.G - color0.G) * Opacity);
            double blue = color0.B + ((OverlappingColor.B - color0.B) * Opacity);
            // The byte casts drop fractions (127.5 becomes 127), and Color.FromRgb makes the
            // result fully opaque, so any alpha of the input is lost.
            return new SolidColorBrush(Color.FromRgb((byte)red, (byte)green, (byte)blue));
        }

        // Called from XAML parsing engine to convert BindingSource from Target Type
        public object ConvertBack(object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Multi-binding blend for a tooth act: expects exactly four values in the order weed mark
    /// (bool), acts mark (bool), over mark (bool) and base color string, and layers up to two
    /// overlays on that color.
    /// </summary>
    [Obfuscation(Exclude = true)] // Type instread by XAMP
    public class DentActeColorCalculator : IMultiValueConverter
    {

        // The overlapping color for weed mark. Transparent for no overlapping.
        public Color OverlappingColor_1 { get; set; }

        // Opacity
        public double Opacity_1 { get; set; }

        // The overlapping color for acte mark. Transparent for no overlapping.
        public Color OverlappingColor_2 { get; set; }

        // Opacity
        public double Opacity_2 { get; set; }

        // Called from XAML parsing engine to convert BindingSource from XAML to ValueType. 
        public object Convert(object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            // Both opacities are clamped to at most 1 and written back into their properties, as
            // in ColorCalculator.
            if (Opacity_1 > 1) Opacity_1 = 1;
            if (Opacity_2 > 1) Opacity_2 = 1;
            // Any count other than four, or a value of the wrong type in its slot, skips to the
            // transparent brush at the end.
            if (values.Count() == 4)
            {
                object value = values[0];
                if (value is bool)
                {
                    bool weedMark = ((bool)value);
                    value = values[1];
                    if (value is bool)
                    {
                        bool actsMark = ((bool)value);
                        value = values[2];
                        if (value is bool)
                        {
                            bool overMark = ((bool)value);
                            string brush = values[3] as string;
                            if (brush != null)
                            {
                                // Channels are kept as doubles so that fractions left by the first
                                // overlay carry into the second.
                                Color color = (Color)ColorConverter.ConvertFromString(brush);
                                double red = color.R;
                                double green = color.G;
                                double blue = color.B;
                                // Apply weed mark
                                if (weedMark)
                                {
                                    // The weed overlay goes first and the acts overlay blends on
                                    // top of its result: base R 100 with OverlappingColor_1 R 200
                                    // at 0.5 gives 150, then OverlappingColor_2 R 0 at 0.5 gives
                                    // 75.
                                    red = red + ((OverlappingColor_1.R - red) * Opacity_1);
                                    green = green + ((OverlappingColor_1.G - green) * Opacity_1);
                                    blue = blue + ((OverlappingColor_1.B - blue) * Opacity_1);
                                }
                                // Apply acts mark only when the over mark is not set.
                                if (actsMark && !overMark)
                                {
                                    red = red + ((OverlappingColor_2.R - red) * Opacity_2);
                                    green = green + ((OverlappingColor_2.G - green) * Opacity_2);
                                    blue = blue + ((OverlappingColor_2.B - blue) * Opacity_2);
                                }
                                // Truncation to byte happens once, after both overlays, and
                                // FromRgb makes the brush opaque.
                                return new SolidColorBrush(Color.FromRgb((byte)red, (byte)green, (byte)blue));
                            }
                        }
                    }
                }
            }
            // Unlike the blended result, this fallback brush is fully transparent.
            return new SolidColorBrush(Colors.Transparent);
        }

        // Called from XAML parsing engine to convert BindingSource from Target Type
        public object[] ConvertBack(object value, Type[] targetTypes, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Gives a label for the kind of graphic shown on a bound Dent.
    /// </summary>
    [Obfuscation(Exclude = true)] // Type instread by XAMP
    public class DentActeGraphNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, Object parameter, CultureInfo culture)
        {
            Model.Dent dent = value as Model.Dent;
            // A null value, a value that is not a Dent, or a tooth with no displayed acts all fall
            // through to the empty string.
            if (!(dent is null) && dent.ActesAffiches.Count > 0)
            {
                // only checks the first one (no computed)
                switch (dent.ActesAffiches[0].CodeGraphique)
                {
                    case UserControls.CodeGraphique.CANALCLR:
                        return "Canaux";

                    case UserControls.CodeGraphique.FACECLR:
                        return "Faces de couronne";

                    case UserControls.CodeGraphique.MARKCROIXCLR:
                        return "Marqueurs croix";

                    case UserControls.CodeGraphique.MARKRONDCLR:
                        return "Marqueurs ronds";

                    case UserControls.CodeGraphique.MARKTAQUET:
                        return "Taquets";

                    case UserControls.CodeGraphique.MICANAL:
                        return "Demi canaux";

                    case UserControls.CodeGraphique.RACINEABSENTE:
                        return "Racines absentes";

                    case UserControls.CodeGraphique.SCREWPOST:
                        return "Screw-post";
                }
            }
            // Graphic codes with no case above also give an empty string, not null.
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    // https://www.wpf-tutorial.com/wpf-application/working-with-styles-and-templates-in-code/
    [Obfuscation(Exclude = true)] // Type instread by XAMP
    internal class DentContourStyleSelector : IMultiValueConverter
    {
        /// <summary>
        /// The three styles are assigned in XAML, and Convert returns one of them or null.
        /// </summary>
        public Style DentSelectionStyle1 { get; set; }
        public Style DentSelectionStyle2 { get; set; }
        public Style DentOverStyle { get; set; }

        public object Convert(object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            // Expects three bools in the order over mark, in-selection flag and selection flag;
            // anything else returns null.
            if (values.Count() == 3)
            {
                bool overM, inSelection, selection;
                object value = values[0];
                if (value is bool)
                {
                    overM = ((bool)value);
                    value = values[1];
                    if (value is bool)
                    {
                        inSelection = ((bool)value);
                        value = values[2];
                        if (value is bool)
                        {
                            selection = (bool)value;
                            // Priority runs selection, then over mark, then in-selection: with
                            // selection false and over true, DentSelectionStyle1 wins whatever
                            // in-selection holds, and with all three false the result is null.
                            if (!selection)
                            {
                                if (!overM)
                                {
                                    if (!inSelection) return null;
                                    return DentSelectionStyle2;
                                }
                                return DentSelectionStyle1;
                            }
                            // Dent has patient selection => overSelect color
                            return DentOverStyle;
                        }
                    }
                }
            }
            return null;
        }

        // Called from XAML parsing engine to convert BindingSource from Target Type
        public object[] ConvertBack(object value, Type[] targetTypes, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
