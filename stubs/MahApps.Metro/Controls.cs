// Stand-in for MahApps.Metro: the metro window and the numeric up-down box, as plain WPF
// controls. Maps MahApps' XAML namespace to the stand-in's namespace.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]
[assembly: XmlnsPrefix("http://metro.mahapps.com/winfx/xaml/controls", "mah")]

namespace MahApps.Metro.Controls
{
    /// <summary>The metro-styled window: a plain WPF window.</summary>
    public class MetroWindow : Window
    {
    }

    /// <summary>A text box holding a number.</summary>
    public class NumericUpDown : TextBox
    {
    }
}
