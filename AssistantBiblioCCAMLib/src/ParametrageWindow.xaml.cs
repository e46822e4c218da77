/*
 * Code-behind for a MahApps Metro window whose constructor only calls InitializeComponent to build
 * the elements declared in its XAML.
 */
using System.Timers;
using System.Windows;
using System.Windows.Controls;

using AssistantBiblioCCAMLib.ViewModel;

using MahApps.Metro.Controls;

using GalaSoft.MvvmLight.Messaging;

namespace AssistantBiblioCCAMLib
{
    /// <summary>
    /// Interaction logic for ParametrageWindow.xaml
    /// </summary>
    public partial class ParametrageWindow : MetroWindow
    {
        public ParametrageWindow()
        {
            // Must run first, since XAML-named elements stay null until it has built them.
            InitializeComponent();
        }
    }
}
