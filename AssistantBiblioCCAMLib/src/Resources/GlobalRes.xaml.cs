/*
 * Code-behind of a WPF resource dictionary; the constructor loads its XAML markup.
 */
using System.Windows;

namespace AssistantBiblioCCAMLib.Resources
{
    public partial class GlobalRes : ResourceDictionary
    {
        public GlobalRes()
        {
            InitializeComponent();
        }
    }
}
