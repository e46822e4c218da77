// Stand-in for Telerik UI for WPF: context menu, attached to any element through
// RadContextMenu.ContextMenu, which sets the element's WPF ContextMenu.
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public partial class RadContextMenu : ContextMenu
    {
        public static readonly DependencyProperty ContextMenuProperty = DependencyProperty.RegisterAttached(
            "ContextMenu", typeof(RadContextMenu), typeof(RadContextMenu), new PropertyMetadata(null, OnContextMenuChanged));

        public static RadContextMenu GetContextMenu(DependencyObject element)
        {
            return (RadContextMenu)element.GetValue(ContextMenuProperty);
        }

        public static void SetContextMenu(DependencyObject element, RadContextMenu value)
        {
            element.SetValue(ContextMenuProperty, value);
        }

        /// <summary>
        /// Unlike Telerik, whose menu opens itself on the element's right click, this stub just
        /// sets the WPF ContextMenu of a FrameworkElement.
        /// </summary>
        private static void OnContextMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as FrameworkElement;
            if (element != null)
                element.ContextMenu = e.NewValue as ContextMenu;
        }
    }
}
