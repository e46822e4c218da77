using System.Drawing;

namespace OblaDor.Sms.Presentation.Properties
{
    /// <summary>
    /// The part's images. The splash screen's picture is not in the sources: a blank placeholder
    /// stands in its place.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap Splash_Screen => new Bitmap(1, 1);
    }
}
