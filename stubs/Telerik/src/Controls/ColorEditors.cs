// Stand-in for Telerik UI for WPF: the colour selector and the colour editor (a selected colour
// and the event raised when it changes).
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// This stub has no template, so it draws nothing and the user cannot pick a colour; Telerik's
    /// selector shows a palette to choose from.
    /// </summary>
    public class RadColorSelector : Control
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(nameof(SelectedColor),
            typeof(Color), typeof(RadColorSelector), new FrameworkPropertyMetadata(Colors.White, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((RadColorSelector)d).SelectedColorChanged?.Invoke(d, EventArgs.Empty)));

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public event EventHandler SelectedColorChanged;
    }

    public class RadColorEditor : Control
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(nameof(SelectedColor),
            typeof(Color), typeof(RadColorEditor), new FrameworkPropertyMetadata(Colors.White, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((RadColorEditor)d).SelectedColorChanged?.Invoke(d, EventArgs.Empty)));

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public event EventHandler SelectedColorChanged;
    }
}
