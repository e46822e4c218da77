using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;

namespace Cyvelix.Presentation.Controls
{
    /// <summary>
    /// Waiting message laid over a window: shown or hidden by a ShowWaitingMessageArgs sent on the
    /// default messenger whose Target is this control's Name.
    /// </summary>
    public class WaitingControl : ContentControl
    {
        public WaitingControl()
        {
            Visibility = Visibility.Collapsed;
            Messenger.Default.Register<ShowWaitingMessageArgs>(this, args =>
            {
                if (args == null || string.IsNullOrEmpty(Name) || args.Target != Name)
                    return;
                if (!Dispatcher.CheckAccess())
                {
                    Dispatcher.Invoke(() => Apply(args));
                    return;
                }
                Apply(args);
            });
        }

        private void Apply(ShowWaitingMessageArgs args)
        {
            if (args.Show)
            {
                var panel = new StackPanel { HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
                panel.Children.Add(new TextBlock { Text = args.Title, FontWeight = FontWeights.Bold, Margin = new Thickness(5) });
                panel.Children.Add(new TextBlock { Text = args.Message, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(5) });
                Content = panel;
                Visibility = Visibility.Visible;
            }
            else
            {
                Visibility = Visibility.Collapsed;
                Content = null;
            }
        }
    }

    /// <summary>
    /// Shows (Show true, with a title and a message) or hides (Show false, the default) the
    /// WaitingControl named Target.
    /// </summary>
    public class ShowWaitingMessageArgs
    {
        public string Target { get; set; }

        public string Title { get; set; }

        public string Message { get; set; }

        public bool Show { get; set; }
    }
}
