// Stand-in for Telerik UI for WPF: desktop alert managers placed at a position of the screen
// (top center or bottom right) with an offset, and alerts closed through their manager.
using System.Windows;

namespace Telerik.Windows.Controls
{
    public enum AlertScreenPosition
    {
        TopLeft,
        TopCenter,
        TopRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }

    public partial class RadDesktopAlertManager
    {
        private readonly AlertScreenPosition _position = AlertScreenPosition.BottomRight;
        private readonly Point _offset;

        public RadDesktopAlertManager()
        {
        }

        public RadDesktopAlertManager(AlertScreenPosition position, Point offset)
        {
            _position = position;
            _offset = offset;
        }

        /// <summary>
        /// Shows the alert at the manager's position, moved by its offset; the stand-in does not
        /// animate.
        /// </summary>
        public void ShowAlert(RadDesktopAlert alert, bool useAnimation)
        {
            ShowAlert(alert);
            Window host = alert.Host;
            if (host == null)
                return;
            Rect area = SystemParameters.WorkArea;
            switch (_position)
            {
                case AlertScreenPosition.TopLeft: host.Left = area.Left; host.Top = area.Top; break;
                case AlertScreenPosition.TopCenter: host.Left = area.Left + (area.Width - host.ActualWidth) / 2; host.Top = area.Top; break;
                case AlertScreenPosition.TopRight: host.Left = area.Right - host.ActualWidth; host.Top = area.Top; break;
                case AlertScreenPosition.BottomLeft: host.Left = area.Left; host.Top = area.Bottom - host.ActualHeight; break;
                case AlertScreenPosition.BottomCenter: host.Left = area.Left + (area.Width - host.ActualWidth) / 2; host.Top = area.Bottom - host.ActualHeight; break;
            }
            host.Left += _offset.X;
            host.Top += _offset.Y;
        }

        public void CloseAlert(RadDesktopAlert alert, bool useAnimation)
        {
            alert.Host?.Close();
        }
    }
}
