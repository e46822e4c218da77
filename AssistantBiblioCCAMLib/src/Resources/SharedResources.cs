/*
 * Each class is a partial ResourceDictionary whose only work is its constructor.
 * InitializeComponent, declared in the XAML-backed half of the same partial class, loads that
 * XAML's entries into the new dictionary. Creating an instance is therefore what fills it, and
 * each instance gets its own set of entries.
 */
using System.Windows;

namespace AssistantBiblioCCAMLib.Resources
{
    // The shared dictionaries ResourceManager merges by name (colours, control styles, the colour
    // picker template, the presentation icons, buttons, messaging, tiles and the metro styles):
    // each loads its XAML part.

    public partial class AppColors : ResourceDictionary
    {
        public AppColors()
        {
            // Without this call the dictionary would be created empty and none of its keys would
            // be found.
            InitializeComponent();
        }
    }

    public partial class AppControls : ResourceDictionary
    {
        public AppControls()
        {
            InitializeComponent();
        }
    }

    public partial class CompleteTelerikColorPicker : ResourceDictionary
    {
        public CompleteTelerikColorPicker()
        {
            InitializeComponent();
        }
    }

    public partial class CyvelixPresentationIcons : ResourceDictionary
    {
        public CyvelixPresentationIcons()
        {
            InitializeComponent();
        }
    }

    public partial class CyvelixPresentationColors : ResourceDictionary
    {
        public CyvelixPresentationColors()
        {
            InitializeComponent();
        }
    }

    public partial class CyvelixPresentationButtons : ResourceDictionary
    {
        public CyvelixPresentationButtons()
        {
            InitializeComponent();
        }
    }

    public partial class CyvelixPresentationMessaging : ResourceDictionary
    {
        public CyvelixPresentationMessaging()
        {
            InitializeComponent();
        }
    }

    public partial class CyvelixPresentationTiles : ResourceDictionary
    {
        public CyvelixPresentationTiles()
        {
            InitializeComponent();
        }
    }

    public partial class MetroResources : ResourceDictionary
    {
        public MetroResources()
        {
            // Same pattern: the metro styles exist only once this constructor has run.
            InitializeComponent();
        }
    }
}
