using System;
using System.Windows.Media;

namespace AssistantBiblioCCAMLib.Extensions
{
    /// <summary>Colour helpers of the converters.</summary>
    public static class ColorExtensions
    {
        /// <summary>Colour from a text such as "#FF8800", "#80FF8800" or "Red"; null when the text is no colour.</summary>
        public static Color? GetMediaColorFromStr(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return null;
            try
            {
                return (Color)ColorConverter.ConvertFromString(value.Trim());
            }
            catch (FormatException)
            {
                return null;
            }
        }

        /// <summary>Brightness (HSL lightness) between 0 and 1, as System.Drawing.Color.GetBrightness gives it.</summary>
        public static float GetBrightness(this Color color)
        {
            float r = color.R / 255f, g = color.G / 255f, b = color.B / 255f;
            return (Math.Max(r, Math.Max(g, b)) + Math.Min(r, Math.Min(g, b))) / 2f;
        }
    }
}
