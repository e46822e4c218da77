/*
 * Attached property paired with a routed event. Setting the property on a ButtonBase hooks that
 * button's Click to a handler that raises the bubbling CloseTabEvent from the button. Any ancestor
 * that adds a handler for CloseTabEvent receives it. The original Click is not marked handled, so
 * the button's other click handlers still run.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace PdfViewerLib.Helpers
{
    /// <summary>
    /// Lets a button inside a tab header close its tab: with EnableRoutedClick set, its click
    /// raises CloseTabEvent, which bubbles up to the tab item that holds the button.
    /// </summary>
    public static class RoutedEventHelper
    {
        public static readonly RoutedEvent CloseTabEvent = EventManager.RegisterRoutedEvent(
            "CloseTab", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RoutedEventHelper));

        public static readonly DependencyProperty EnableRoutedClickProperty = DependencyProperty.RegisterAttached(
            "EnableRoutedClick", typeof(bool), typeof(RoutedEventHelper), new PropertyMetadata(false, OnEnableRoutedClickChanged));

        public static bool GetEnableRoutedClick(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableRoutedClickProperty);
        }

        public static void SetEnableRoutedClick(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableRoutedClickProperty, value);
        }

        /// <summary>
        /// WPF calls this only when the value actually changes, so setting true twice does not
        /// subscribe twice. On an element that is not a ButtonBase the value is stored but has no
        /// effect.
        /// </summary>
        private static void OnEnableRoutedClickChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = d as ButtonBase;
            if (button == null)
                return;
            if ((bool)e.NewValue)
                button.Click += RaiseCloseTab;
            else
                button.Click -= RaiseCloseTab;
        }

        /// <summary>
        /// The button is both the raiser and the source, so handlers find it as e.Source.
        /// </summary>
        private static void RaiseCloseTab(object sender, RoutedEventArgs e)
        {
            ((UIElement)sender).RaiseEvent(new RoutedEventArgs(CloseTabEvent, sender));
        }
    }
}
