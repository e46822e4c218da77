using System;
using System.Windows;
using System.Windows.Controls;

namespace Cyvelix.Presentation.Controls
{
    /// <summary>
    /// Themed modal message window: shows a message with one button per response; the button
    /// chosen is kept in DResult (None when the window is closed without a choice) and handed to
    /// the callback, if any.
    /// </summary>
    public class MessageControlWindow : Window
    {
        private readonly Action<MsgResponse> _callback;

        public MsgResponse DResult { get; private set; }

        public MsgType Type { get; private set; }

        public MessageControlWindow(string title, string message, MsgType type, MsgResponse[] buttons, MsgResponse defaultButton, Action<MsgResponse> callback)
        {
            _callback = callback;
            Type = type;
            Title = title;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(10), MaxWidth = 500 });
            var buttonsPanel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            foreach (MsgResponse response in buttons ?? new MsgResponse[0])
            {
                var button = new Button { Content = response.ToString(), MinWidth = 75, Margin = new Thickness(5), IsDefault = response == defaultButton };
                button.Click += (s, e) => Answer(response);
                buttonsPanel.Children.Add(button);
            }
            panel.Children.Add(buttonsPanel);
            Content = panel;
        }

        private void Answer(MsgResponse response)
        {
            DResult = response;
            _callback?.Invoke(response);
            Close();
        }
    }
}
