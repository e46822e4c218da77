/*
 * Declares user32 imports as they are, with window handles and lParam carried as int. FindWindow
 * gives 0 when no window matches. The overload taking COPYDATASTRUCT by reference goes with
 * WM_COPYDATA, and the int overloads serve plain messages.
 */
using System;
using System.Runtime.InteropServices;

namespace CalbeVo.Helpers
{
    /// <summary>
    /// Finds the windows of the desktop program and sends them messages (user32), handles being
    /// passed as int.
    /// </summary>
    public static class MessageWindowsHelper
    {
        public const int WM_COPYDATA = 0x004A;

        /// <summary>
        /// The fields follow the Win32 COPYDATASTRUCT in order. lpData must point to cbData bytes
        /// that stay allocated until SendMessage returns.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int SendMessage(int hWnd, int msg, int wParam, int lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int SendMessage(int hWnd, int msg, int wParam, ref COPYDATASTRUCT lParam);

        /// <summary>
        /// PostMessage returns without waiting for the target. Only plain int messages use it, not
        /// WM_COPYDATA.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int PostMessage(int hWnd, int msg, int wParam, int lParam);
    }
}
