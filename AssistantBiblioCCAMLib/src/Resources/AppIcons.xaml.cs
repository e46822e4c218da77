using System.Windows;

namespace AssistantBiblioCCAMLib.Resources {
    /// <summary>
    /// Logique d'interaction pour AppIcons.xaml
    /// </summary>
    public partial class AppIcons : ResourceDictionary {
        /// <summary>
        /// Loads the XAML part of this resource dictionary.
        /// </summary>
        public AppIcons() {
            InitializeComponent();
        }
    }
}
