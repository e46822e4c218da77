// Stand-in for Telerik UI for WPF: the Green theme palette. The stand-in draws no theme; it keeps
// the variation chosen.
namespace Telerik.Windows.Controls
{
    public static class GreenPalette
    {
        public enum ColorVariation
        {
            Dark,
            Light
        }

        public static ColorVariation CurrentVariation { get; private set; }

        public static void LoadPreset(ColorVariation variation)
        {
            CurrentVariation = variation;
        }
    }
}
