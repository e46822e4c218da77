/*
 * Exposes the Win32 SetDllDirectory call, which adds the chosen directory to the search path used
 * when loading native DLLs.
 */
using System.Runtime.InteropServices;

namespace BeldaZo.Manager.InteropRF
{
    public static class InteropKernel
    {
        [DllImport("kernel32.dll", EntryPoint = "SetDllDirectory", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        internal static extern int SetDllDirectory(string path);
    }
}
