// Stand-in for Telerik UI for WPF: maps Telerik's XAML namespace to the flow document model, so
// that documents written in XAML name its elements with Telerik's namespace.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Documents.Model")]
