/*
 * Code-behind for the WPF window hosted by AxSearchAMC. After the first render it subscribes to
 * the search view model found as the DataContext of ucSearchAMC.edFinAMC. It forwards that model's
 * selection event through its own OnMutuelleSelected event. Shift+Escape closes the window. On
 * Closed it removes both handlers and unregisters the view model from the locator.
 */
using System;
using System.Windows;
using System.Windows.Input;

using CalleNix.ViewModel;
using CalleNix.Models;

using CommonServiceLocator;

namespace CalleNix.Windows
{
    /// <summary>
    /// Logique d'interaction pour WindowSearchAMC.xaml
    /// </summary>
    public partial class WindowSearchAMC : Window
    {
        public event OnMutuelleSelectedEventHandler OnMutuelleSelected;
        private KeyEventHandler PreviewKeyDownDelegate;
        private OnMutuelleSelectedEventHandler MutuelleSelectedDelegate;

        public WindowSearchAMC()
        {
            InitializeComponent();

            if (PreviewKeyDownDelegate == null)
            {
                // Only Escape with either Shift key held closes the window; plain Escape is left
                // to the controls.
                PreviewKeyDownDelegate = new KeyEventHandler((s, e) =>
                {
                    if (e.Key == Key.Escape)
                    {
                        if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                        {
                            Close();
                        }
                    }
                });
            }

            this.PreviewKeyDown += PreviewKeyDownDelegate;
        }

        /// <summary>
        /// Needs the DataContext of edFinAMC to be a SearchAMCViewModel; SetHandleContener and
        /// Window_Closed need the same.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (MutuelleSelectedDelegate == null)
            {
                // Kept in a field so Window_Closed can remove this exact handler from the view
                // model.
                MutuelleSelectedDelegate = new OnMutuelleSelectedEventHandler((IMutuelleSearchVM mut) =>
                {
                    OnMutuelleSelected?.Invoke(mut);
                });
            }

            (ucSearchAMC.edFinAMC.DataContext as SearchAMCViewModel).OnMutuelleSelected += MutuelleSelectedDelegate;
        }

        public void SetHandleContener(IntPtr hwnd)
        {
            (ucSearchAMC.edFinAMC.DataContext as SearchAMCViewModel).HandleControlWin32 = hwnd;
        }

        /// <summary>
        /// Clears the text and both selection properties of the search control.
        /// </summary>
        public void Reset()
        {
            ucSearchAMC.edFinAMC.SearchText = "";
            ucSearchAMC.edFinAMC.SelectedItems = null;
            ucSearchAMC.edFinAMC.SelectedItem = null;
        }

        public void SetFocus()
        {
            ucSearchAMC.edFinAMC.Focus();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (PreviewKeyDownDelegate != null)
            {
                this.PreviewKeyDown -= PreviewKeyDownDelegate;
                PreviewKeyDownDelegate = null;
            }

            if (MutuelleSelectedDelegate != null)
            {
                (ucSearchAMC.edFinAMC.DataContext as SearchAMCViewModel).OnMutuelleSelected -= MutuelleSelectedDelegate;
                MutuelleSelectedDelegate = null;
            }

            // Removes SearchAMCViewModel from SimpleIoc, so the next lookup cannot return this
            // view model.
            ViewModelLocator.Cleanup();
        }
    }
}
