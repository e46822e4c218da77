// Stand-in for MahApps.Metro.IconPacks: the Entypo icon, a control that carries the icon kind it
// shows (no glyph drawing).
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.IconPacks
{
    public enum PackIconEntypoKind
    {
        None,
        ThumbsDown,
        ThumbsUp
    }

    public class PackIconEntypo : Control
    {
        public static readonly DependencyProperty KindProperty = DependencyProperty.Register(nameof(Kind),
            typeof(PackIconEntypoKind), typeof(PackIconEntypo), new PropertyMetadata(PackIconEntypoKind.None));

        public PackIconEntypoKind Kind
        {
            get { return (PackIconEntypoKind)GetValue(KindProperty); }
            set { SetValue(KindProperty, value); }
        }
    }
}
