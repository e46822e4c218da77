using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Cyvelix.Presentation.Helpers
{
    /// <summary>Screen helpers for WPF windows.</summary>
    public partial class WpfScreen
    {
        public enum DpiRation
        {
            MonitorDpiRatioX,
            MonitorDpiRatioY
        }

        /// <summary>
        /// Ratios of device pixels to WPF units of the monitor showing the visual (1.5 at 150 %);
        /// null while the visual is not shown.
        /// </summary>
        public static Dictionary<DpiRation, double> GetDpiScreenRatio(Visual visual)
        {
            PresentationSource source = visual == null ? null : PresentationSource.FromVisual(visual);
            if (source?.CompositionTarget == null)
                return null;
            Matrix toDevice = source.CompositionTarget.TransformToDevice;
            return new Dictionary<DpiRation, double>
            {
                { DpiRation.MonitorDpiRatioX, toDevice.M11 },
                { DpiRation.MonitorDpiRatioY, toDevice.M22 }
            };
        }
    }
}
