using System;
using System.Windows;
using System.Windows.Controls;
using Cyvelix.Presentation.Managers;

namespace Cyvelix.Presentation.Controls
{
    /// <summary>
    /// Message area laid over a window: hidden until MessageControlManager.DisplayMessage names
    /// it; then shows the title, the message and one button per response, hides itself on the
    /// button chosen and hands that response to the callback. Registers itself by its Name when
    /// loaded, so a view model can reach it by name.
    /// </summary>
    public class MessageControl : ContentControl
    {
        public MessageControl()
        {
            Visibility = Visibility.Collapsed;
            Loaded += (s, e) => MessageControlManager.GetInstance.Register(this);
            Unloaded += (s, e) => MessageControlManager.GetInstance.Unregister(this);
        }

        /// <summary>Identifier of the message shown, as given to DisplayMessage.</summary>
        public string MessageId { get; private set; }

        public MsgType Type { get; private set; }

        internal void Show(string messageId, MsgType type, string title, string message, DisplayMessageCallbackAction callback, MsgResponse[] buttons)
        {
            MessageId = messageId;
            Type = type;
            var panel = new StackPanel { Margin = new Thickness(10), HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
            panel.Children.Add(new TextBlock { Text = title, FontWeight = FontWeights.Bold, Margin = new Thickness(5) });
            panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(5), MaxWidth = 500 });
            var buttonsPanel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            foreach (MsgResponse response in buttons == null || buttons.Length == 0 ? new[] { MsgResponse.Ok } : buttons)
            {
                var button = new Button { Content = response.ToString(), MinWidth = 75, Margin = new Thickness(5) };
                button.Click += (s, e) =>
                {
                    Visibility = Visibility.Collapsed;
                    Content = null;
                    callback?.Invoke(response);
                };
                buttonsPanel.Children.Add(button);
            }
            panel.Children.Add(buttonsPanel);
            Content = panel;
            Visibility = Visibility.Visible;
        }
    }
}
