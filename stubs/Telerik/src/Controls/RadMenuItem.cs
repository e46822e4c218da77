// Stand-in for Telerik UI for WPF: the context menu's item (with its command), its Opening and
// ItemClick events, and the element the menu was opened on.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    public class RadMenuItem : HeaderedItemsControl
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            "Command", typeof(ICommand), typeof(RadMenuItem));

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
            "CommandParameter", typeof(object), typeof(RadMenuItem));

        /// <summary>
        /// Run when the item is clicked, after its Click event.
        /// </summary>
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent(
            "Click", RoutingStrategy.Bubble, typeof(RadRoutedEventHandler), typeof(RadMenuItem));

        public event RadRoutedEventHandler Click
        {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (IsEnabled)
            {
                RaiseEvent(new RadRoutedEventArgs(ClickEvent, this));
                if (Command != null && Command.CanExecute(CommandParameter))
                    Command.Execute(CommandParameter);
            }
        }
    }

    public partial class RadContextMenu
    {
        public static readonly RoutedEvent ItemClickEvent = EventManager.RegisterRoutedEvent(
            "ItemClick", RoutingStrategy.Bubble, typeof(RadRoutedEventHandler), typeof(RadContextMenu));

        private UIElement _clickedElement;

        /// <summary>
        /// Raised before the menu opens; a handler that sets Handled keeps it closed.
        /// </summary>
        public event RadRoutedEventHandler Opening;

        /// <summary>
        /// Raised when one of its items is clicked; OriginalSource is the item.
        /// </summary>
        public event RadRoutedEventHandler ItemClick
        {
            add { AddHandler(ItemClickEvent, value); }
            remove { RemoveHandler(ItemClickEvent, value); }
        }

        public RadContextMenu()
        {
            AddHandler(RadMenuItem.ClickEvent, new RadRoutedEventHandler((s, e) =>
                RaiseEvent(new RadRoutedEventArgs(ItemClickEvent, e.OriginalSource))));
        }

        /// <summary>
        /// The element of type T under the mouse on the element the menu is attached to, when the
        /// menu opened; null if there is none.
        /// </summary>
        public T GetClickedElement<T>() where T : DependencyObject
        {
            DependencyObject element = _clickedElement;
            while (element != null && !(element is T))
                element = VisualTreeHelper.GetParent(element);
            return element as T;
        }

        protected override void OnOpened(RoutedEventArgs e)
        {
            var target = PlacementTarget;
            _clickedElement = target == null ? null : target.InputHitTest(Mouse.GetPosition(target)) as UIElement;
            var opening = new RadRoutedEventArgs();
            Opening?.Invoke(this, opening);
            if (opening.Handled)
            {
                IsOpen = false;
                return;
            }
            base.OnOpened(e);
        }
    }

    /// <summary>
    /// Gives the controls their strings; an application may set its own manager to replace some.
    /// </summary>
    public class LocalizationManager
    {
        public static LocalizationManager Manager { get; set; } = new LocalizationManager();

        /// <summary>
        /// The text for the key, or null to keep the control's own text.
        /// </summary>
        public virtual string GetStringOverride(string key)
        {
            return null;
        }
    }
}
