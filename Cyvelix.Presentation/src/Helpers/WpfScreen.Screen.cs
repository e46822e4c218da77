using System.Windows;

namespace Cyvelix.Presentation.Helpers
{
    /// <summary>
    /// A monitor's bounds for WPF windows, in pixels.
    /// </summary>
    public partial class WpfScreen
    {
        private readonly System.Windows.Forms.Screen _screen;

        private WpfScreen(System.Windows.Forms.Screen screen)
        {
            _screen = screen;
        }

        /// <summary>
        /// The monitor showing the point (the nearest one when none does).
        /// </summary>
        public static WpfScreen GetScreenFrom(System.Drawing.Point point)
        {
            return new WpfScreen(System.Windows.Forms.Screen.FromPoint(point));
        }

        public Rect DeviceBounds => ToRect(_screen.Bounds);

        public Rect WorkingArea => ToRect(_screen.WorkingArea);

        private static Rect ToRect(System.Drawing.Rectangle rectangle)
        {
            return new Rect(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }
    }
}
