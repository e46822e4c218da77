/*
 * Exposes a WPF insurer-search window to a native COM host as a control. The host calls Show with
 * its dialog handle, a container handle and the window bounds, then reads the pick through
 * GetSelectedMutuelle. A selection made in the window reaches this class through the window's
 * OnMutuelleSelected event. The class stores the selection and sends message 1124 to the dialog,
 * with wParam 1 for an entry and 0 for null. Cleanup closes the window and detaches the handler.
 */
using System;
using System.Runtime.InteropServices;

using CalleNix.ViewModel;
using CalbeVo.Helpers;
using CalleNix.Windows;
using CalleNix.Models;

namespace CalleNix.AxControls
{
    [ComVisible(true)]
    [ProgId("CalleNix.AxSearchAMC")]
    [Guid("F4E0CB6B-D035-479F-8B19-758BCF2035A1")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IAxSearchAMCEvents))]
    public class AxSearchAMC : IAxSearchAMC
    {
        /// <summary>
        /// Message id sent to the host dialog each time the window reports a selection.
        /// </summary>
        private const int WM_SEARCHMUTUELLE_SELECTED = 1124;

        public event OnMutuelleSelectedEventHandler OnMutuelleSelected;

        private WindowSearchAMC wndSearchAMC;

        private OnMutuelleSelectedEventHandler MutuelleSelectedDelegate;
        private IMutuelleSearchVM _selectedMutuelle;
        /// <summary>
        /// Stays 0 until Show runs, so selections made before then are stored but trigger no
        /// message.
        /// </summary>
        private int hwndDlg;

        public AxSearchAMC()
        {
            wndSearchAMC = new WindowSearchAMC();
            wndSearchAMC.Topmost = true;

            // Kept in a field so Cleanup can remove this exact handler from the window's event.
            MutuelleSelectedDelegate = new OnMutuelleSelectedEventHandler((mut) =>
            {
                _selectedMutuelle = mut;

                if (hwndDlg != 0)
                {
                    // SendMessage blocks until the dialog has handled the message, so the dialog
                    // can call GetSelectedMutuelle from its handler and get this same value.
                    MessageWindowsHelper.SendMessage(hwndDlg, WM_SEARCHMUTUELLE_SELECTED, _selectedMutuelle == null ? 0 : 1, 0);
                }
            });
            wndSearchAMC.OnMutuelleSelected += MutuelleSelectedDelegate;
        }

        public void Reset()
        {
            if (wndSearchAMC != null)
            {
                wndSearchAMC.Reset();
            }
        }

        public void Show(IntPtr hwndWindows, IntPtr hwndControl, int x, int y, int w, int h)
        {
            if (wndSearchAMC != null)
            {
                // Reused by every later selection until Show is called again with another handle.
                hwndDlg = (Int32)hwndWindows;
                wndSearchAMC.SetHandleContener(hwndControl);

                wndSearchAMC.Left = x;
                wndSearchAMC.Top = y;
                wndSearchAMC.Width = w;
                wndSearchAMC.Height = h;

                wndSearchAMC.Show();
                wndSearchAMC.SetFocus();
            }
        }

        public void Hide()
        {
            if (wndSearchAMC != null)
            {
                wndSearchAMC.Hide();
            }
        }

        public void Cleanup()
        {
            if (wndSearchAMC != null)
            {
                wndSearchAMC.Close();
            }

            if (MutuelleSelectedDelegate != null)
            {
                // The window is already closed at this point; this only removes the handler from
                // its event list.
                wndSearchAMC.OnMutuelleSelected -= MutuelleSelectedDelegate;
                MutuelleSelectedDelegate = null;
            }
        }

        public IMutuelleSearchVM GetSelectedMutuelle()
        {
            return _selectedMutuelle;
        }
    }
}
