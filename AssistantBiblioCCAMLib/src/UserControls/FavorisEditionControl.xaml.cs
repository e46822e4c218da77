/*
 * Manages keyboard focus and two colour popups in the favourite editing form. Showing the control
 * focuses FavLabel. Clicking FavColorGrid, or pressing Enter or Space on it, opens
 * PopupColorEditor, which then focuses its colour picker. Picking a colour closes the popup and
 * returns focus to the grid, and a click elsewhere closes either popup. Focus moves are queued on
 * the dispatcher at Render priority so they run after the event that triggered them has finished.
 */
using AssistantBiblioCCAMLib.Controls;
using AssistantBiblioCCAMLib.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace AssistantBiblioCCAMLib.UserControls
{
    /// <summary>
    /// Logique d'interaction pour FavorisEditionControl.xaml
    /// </summary>
    public partial class FavorisEditionControl : UserControl
    {
        public FavorisEditionControl()
        {
            this.InitializeComponent();
            this.IsVisibleChanged += FavorisEditionControl_IsVisibleChanged;
            this.PopupColorEditor.Opened += PopupColorEditor_Opened;
        }

        private void PopupColorEditor_Opened(object sender, EventArgs e)
        {
            if (sender is Popup pop)
            {
                // Deferring to Render priority lets the popup content be laid out before keyboard
                // focus is moved into it.
                pop.Dispatcher.BeginInvoke((Action)(() =>
                {
                    Keyboard.Focus(this._colorPickerPref);
                }), System.Windows.Threading.DispatcherPriority.Render);
            }
        }

        private void FavorisEditionControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to visible matters; hiding the control leaves focus where it is.
            if (!(bool)e.NewValue) { return; }

            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                Keyboard.Focus(this.FavLabel);
            }), System.Windows.Threading.DispatcherPriority.Render);
        }

        private void _colorPickerPref_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void CompleteTelerikColorPicker_OnSelectionChanged(object sender, EventArgs e)
        {
            if (this.PopupColorEditor.IsOpen)
            {
                this.PopupColorEditor.IsOpen = false;
                // Focus goes back to the grid, so Enter or Space (FavColorGrid_KeyDown) can reopen
                // the popup from the keyboard.
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    Keyboard.Focus(this.FavColorGrid);
                }), System.Windows.Threading.DispatcherPriority.Render);
            }
        }

        private void FavColorGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!this.PopupColorEditor.IsOpen)
            {
                this.PopupColorEditor.IsOpen = true;
            }
        }
        private void FavGroupColorGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!this.PopupGroupColorEditor.IsOpen)
            {
                this.PopupGroupColorEditor.IsOpen = true;
            }
        }

        /// <summary>
        /// A left click anywhere in the control closes each open popup unless the pointer is over
        /// that popup, so clicks inside a popup keep it open.
        /// </summary>
        private void PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.PopupColorEditor.IsOpen && !this.PopupColorEditor.IsMouseOver)
            {
                this.PopupColorEditor.IsOpen = false;
            }
            if (this.PopupGroupColorEditor.IsOpen && !this.PopupGroupColorEditor.IsMouseOver)
            {
                this.PopupGroupColorEditor.IsOpen = false;
            }
        }

        private void FavColorGrid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Space)
            {
                if (!this.PopupColorEditor.IsOpen)
                {
                    this.PopupColorEditor.IsOpen = true;
                }
            }
        }
    }
}
