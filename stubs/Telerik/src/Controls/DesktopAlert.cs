// Stand-in for Telerik UI for WPF: desktop alerts, shown by a manager as small top-most windows in
// the bottom right corner of the work area, closed after their ShowDuration.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Telerik.Windows.Controls.Animation;

namespace Telerik.Windows.Controls
{
    public class RadDesktopAlert : ContentControl
    {
        /// <summary>
        /// Ignored here because the host window has no drag handling, so the alert stays where
        /// ShowAlert puts it; Telerik lets the user move an alert when this is true.
        /// </summary>
        public bool CanMove { get; set; }

        /// <summary>Milliseconds the alert stays up.</summary>
        public int ShowDuration { get; set; }

        internal Window Host { get; set; }
    }

    public partial class RadDesktopAlertManager
    {
        private readonly List<RadDesktopAlert> _alerts = new List<RadDesktopAlert>();

        public RadAnimation ShowAnimation { get; set; }

        public RadAnimation HideAnimation { get; set; }

        public IEnumerable<RadDesktopAlert> GetAllAlerts()
        {
            return _alerts.ToArray();
        }

        public void ShowAlert(RadDesktopAlert alert)
        {
            if (!_alerts.Contains(alert))
                _alerts.Add(alert);
            if (alert.Host == null)
            {
                alert.Host = new Window
                {
                    WindowStyle = WindowStyle.None,
                    ResizeMode = ResizeMode.NoResize,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    ShowInTaskbar = false,
                    Topmost = true,
                    Content = alert
                };
                alert.Host.Closed += (s, e) =>
                {
                    _alerts.Remove(alert);
                    alert.Host = null;
                };
            }
            alert.Visibility = Visibility.Visible;
            alert.Host.Show();
            // The alert is loaded (its Loaded handlers run) before ShowAlert returns.
            alert.Dispatcher.Invoke(new Action(() => { }), DispatcherPriority.Loaded);
            alert.Host.Left = SystemParameters.WorkArea.Right - alert.Host.ActualWidth;
            alert.Host.Top = SystemParameters.WorkArea.Bottom - alert.Host.ActualHeight;
            // Every alert goes to the same corner, so several alerts shown at once overlap here;
            // Telerik stacks them instead.
            if (alert.ShowDuration > 0)
            {
                var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(alert.ShowDuration) };
                timer.Tick += (s, e) =>
                {
                    timer.Stop();
                    alert.Visibility = Visibility.Collapsed;
                    alert.Host?.Close();
                };
                timer.Start();
            }
        }
    }
}

namespace Telerik.Windows.Controls.Animation
{
    public enum AnimationDirection
    {
        In,
        Out
    }

    public enum SlideMode
    {
        Top,
        Bottom,
        Movement
    }

    public abstract class RadAnimation
    {
        public double SpeedRatio { get; set; }
    }

    /// <summary>
    /// Settings of a slide; the stand-in's alerts appear and leave without animating.
    /// </summary>
    public class SlideAnimation : RadAnimation
    {
        public AnimationDirection Direction { get; set; }

        public SlideMode SlideMode { get; set; }

        public Orientation Orientation { get; set; }

        public double PixelsToAnimate { get; set; }
    }
}
