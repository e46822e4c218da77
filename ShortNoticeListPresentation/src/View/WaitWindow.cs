/*
 * Builds a small progress window in code: a waiting message above an indeterminate progress bar,
 * centred on screen and kept above other windows.
 */
using System.Windows;
using System.Windows.Controls;

namespace ShortNoticeList.View
{
    /// <summary>
    /// Small borderless window shown while a long operation runs; closed by its caller.
    /// </summary>
    public class WaitWindow : Window
    {
        public WaitWindow()
        {
            // There is no title bar and no resize border, and the window's size follows its
            // content: the 200-wide bar plus a margin of 24 on every side.
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ShowInTaskbar = false;
            Topmost = true;
            Content = new StackPanel
            {
                Margin = new Thickness(24),
                Children =
                {
                    new TextBlock { Text = "Veuillez patienter...", Margin = new Thickness(0, 0, 0, 8) },
                    new ProgressBar { IsIndeterminate = true, Width = 200, Height = 12 }
                }
            };
        }
    }
}
