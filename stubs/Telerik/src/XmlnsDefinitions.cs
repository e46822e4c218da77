// Stand-in for Telerik UI for WPF: maps Telerik's XAML namespace to the stand-in's namespaces.
// A part that adds controls in a new namespace adds its line here.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]
[assembly: XmlnsPrefix("http://schemas.telerik.com/2008/xaml/presentation", "telerik")]
