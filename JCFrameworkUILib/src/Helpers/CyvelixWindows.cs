using System;
using System.Runtime.InteropServices;
using System.Windows;
using Microsoft.Win32;

namespace JCFrameworkUILib.Helpers
{
    /// <summary>
    /// Per-user settings of the Cyvelix windows kept in the registry: the position of a named
    /// window, and the printer (name and DEVMODE) chosen for a module.
    /// </summary>
    public static class CyvelixWindows
    {
        public const string WindowsKey = @"Software\MivaTia\Cyvelix\Windows";
        public const string ModulesKey = @"Software\MivaTia\Cyvelix\Modules";

        /// <summary>
        /// Puts the window back where SaveWindowPosition left it; nothing changes when no position
        /// was saved.
        /// </summary>
        public static void SetWindowPosition(string name, Window window)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(WindowsKey + "\\" + name))
            {
                if (key == null || window == null)
                    return;
                window.WindowStartupLocation = WindowStartupLocation.Manual;
                window.Left = Convert.ToDouble(key.GetValue("Left", window.Left));
                window.Top = Convert.ToDouble(key.GetValue("Top", window.Top));
                window.Width = Convert.ToDouble(key.GetValue("Width", window.Width));
                window.Height = Convert.ToDouble(key.GetValue("Height", window.Height));
            }
        }

        public static void SaveWindowPosition(string name, Window window)
        {
            if (window == null)
                return;
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(WindowsKey + "\\" + name))
            {
                key.SetValue("Left", (int)window.Left);
                key.SetValue("Top", (int)window.Top);
                key.SetValue("Width", (int)window.ActualWidth);
                key.SetValue("Height", (int)window.ActualHeight);
            }
        }

        /// <summary>
        /// Printer chosen for the module, or null when none is set.
        /// </summary>
        public static string GetModulePrinterName(string module)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ModulesKey + "\\" + module))
            {
                return key?.GetValue("Printer") as string;
            }
        }

        /// <summary>
        /// Reads the DEVMODE saved for the module into devmode; false when none is saved.
        /// </summary>
        public static bool GetModulePrinterConfig(string module, ref PrinterSettings.DEVMODE devmode)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ModulesKey + "\\" + module))
            {
                byte[] data = key?.GetValue("DevMode") as byte[];
                if (data == null || data.Length < Marshal.SizeOf(typeof(PrinterSettings.DEVMODE)))
                    return false;

                GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
                try
                {
                    devmode = (PrinterSettings.DEVMODE)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(PrinterSettings.DEVMODE));
                    return true;
                }
                finally
                {
                    handle.Free();
                }
            }
        }
    }
}
