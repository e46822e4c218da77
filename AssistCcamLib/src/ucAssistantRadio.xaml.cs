/*
 * A user control that scrolls its scroll viewer to the end whenever the items of the inserted-acts
 * list change. It opens a modal tooth-selection window and raises ExitClick when the quit button
 * is pressed. The collection-changed handler is attached in the constructor and is removed only by
 * Cleanup, which the hosting window calls while closing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace AssistCcamLib
{
    /// <summary>
    /// Interaction logic for ucAssistantRadio.xaml
    /// </summary>
    public partial class ucAssistantRadio : UserControl
    {
        public ucAssistantRadio()
        {
            InitializeComponent();

            ((System.Collections.Specialized.INotifyCollectionChanged)this.lstActeInserer.Items).CollectionChanged += UcAssistantRadio_CollectionChanged;

        }

        private const uint DLGC_WANTARROWS = 0x0001;
        private const uint DLGC_WANTTAB = 0x0002;
        private const uint DLGC_WANTALLKEYS = 0x0004;
        private const uint DLGC_HASSETSEL = 0x0008;
        private const uint DLGC_WANTCHARS = 0x0080;

        private const uint WM_GETDLGCODE = 0x0087;

        public event RoutedEventHandler ExitClick;

        /// <summary>
        /// Handles WM_GETDLGCODE itself and returns flags asking for arrow keys, selection handling
        /// and character input. Any other message is left unhandled with a zero result.
        /// </summary>
        IntPtr ChildHwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case (int)WM_GETDLGCODE:
                    handled = true;
                    return new IntPtr(DLGC_WANTARROWS | DLGC_HASSETSEL | DLGC_WANTCHARS);
            }

            return IntPtr.Zero;
        }

        private void UcAssistantRadio_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            this.scrollViewer.ScrollToEnd();
        }

        private void btnSelectionDent_Click(object sender, RoutedEventArgs e)
        {
            // The dialog gets this control's data context, so both windows bind to the same
            // object, and the dialog is owned by the window that contains this control.
            var retVal = new wndSelectionDent()
            {
                Owner = Window.GetWindow(this),
                DataContext = this.DataContext
            };
            retVal.ShowDialog();
        }

        private void btnQuitter_Click(object sender, RoutedEventArgs e)
        {
            this.ExitClick?.Invoke(this, new RoutedEventArgs());
        }

        public void Cleanup()
        {
            ((System.Collections.Specialized.INotifyCollectionChanged)this.lstActeInserer.Items).CollectionChanged -= UcAssistantRadio_CollectionChanged;
        }
    }
}
