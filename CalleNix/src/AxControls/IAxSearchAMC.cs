/*
 * Dual COM interface through which the host drives AxSearchAMC; late-bound callers depend on the
 * fixed DispId of each method.
 */
using CalleNix.Models;

using System;
using System.Runtime.InteropServices;

namespace CalleNix.AxControls
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("97F475D4-A20C-4479-B392-3167FFD07F26")]
    public interface IAxSearchAMC
    {
        [DispId(1)]
        void Reset();

        [DispId(2)]
        void Show(IntPtr hwndWindows, IntPtr hwndControl, int x, int y, int w, int h);

        [DispId(3)]
        void Hide();

        [DispId(4)]
        void Cleanup();

        /// <summary>
        /// Returns null until a selection arrives, and again after a null selection.
        /// </summary>
        [DispId(5)]
        IMutuelleSearchVM GetSelectedMutuelle();
    }
}
