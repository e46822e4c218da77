/*
 * Contract that registers a window under a name and returns the native handle kept for that name.
 */
using System;

namespace LordaLin.Services
{
    public enum WindowName
    {
        CarteVitaleWindow
    };

    public interface IWindowInteropHelperService
    {
        bool RegisterWindow(WindowName name, System.Windows.Window window);
        IntPtr GetWindowHandle(WindowName name);
    }

}
