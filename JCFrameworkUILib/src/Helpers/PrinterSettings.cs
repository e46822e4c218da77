/*
 * Temporarily replaces a printer's per-user settings through the Windows spooler, and declares the
 * window-messaging calls and structures used to pass a data block to another window.
 * SetPrinterSetting opens the printer and reads its current DEVMODE into a buffer sized by the
 * driver. It stores a copy in _savedDevModes under the printer name, merges the requested fields
 * and copy count, has the driver validate the result, and writes it back with SetPrinter at level
 * 9. ResetPrinterSetting writes the stored copy back and drops it, so it only does something after
 * SetPrinterSetting succeeded far enough to save, on the same instance and with the same name.
 * Each SetPrinterSetting call replaces the saved entry for that printer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace JCFrameworkUILib.Helpers
{
    /// <summary>
    /// Win32 printer helpers: changes the default printer, applies a saved DEVMODE to a printer
    /// for the time of a print and puts the previous one back; also the window messaging used to
    /// hand a file to the Cyvelix main window.
    /// </summary>
    public class PrinterSettings
    {
        /// <summary>
        /// Message number sent with SendMessage and a COPYDATASTRUCT to hand a block of bytes to
        /// another window.
        /// </summary>
        public const int WM_COPYDATA = 0x004A;
        /// <summary>
        /// DocumentProperties mode: write the resulting DEVMODE into the output buffer.
        /// </summary>
        private const int DM_OUT_BUFFER = 2;
        /// <summary>
        /// DocumentProperties mode: read changes from the input buffer; combined with DM_OUT_BUFFER
        /// it gives 10, merge and write back.
        /// </summary>
        private const int DM_IN_BUFFER = 8;
        /// <summary>
        /// DeviceCapabilities query for the largest number of copies the device can print by
        /// itself.
        /// </summary>
        private const short DC_COPIES = 18;
        /// <summary>
        /// Access right that is enough to read settings and change the per-user DEVMODE.
        /// </summary>
        private const int PRINTER_ACCESS_USE = 0x00000008;

        /// <summary>
        /// Managed view of the public part of a DEVMODE; CharSet.Auto makes both names 32 wide
        /// characters on Unicode Windows. The driver's private bytes (dmDriverExtra of them) follow
        /// in the real buffer, which is why buffers here are sized from DocumentProperties rather
        /// than from this struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct DEVMODE
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string dmDeviceName;
            public short dmSpecVersion;
            public short dmDriverVersion;
            public short dmSize;
            public short dmDriverExtra;
            /// <summary>
            /// Bit mask telling the driver which of the following fields carry meaningful values.
            /// </summary>
            public int dmFields;
            public short dmOrientation;
            public short dmPaperSize;
            public short dmPaperLength;
            public short dmPaperWidth;
            public short dmScale;
            public short dmCopies;
            public short dmDefaultSource;
            public short dmPrintQuality;
            public short dmColor;
            public short dmDuplex;
            public short dmYResolution;
            public short dmTTOption;
            public short dmCollate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string dmFormName;
            public short dmLogPixels;
            public int dmBitsPerPel;
            public int dmPelsWidth;
            public int dmPelsHeight;
            public int dmDisplayFlags;
            public int dmDisplayFrequency;
            public int dmICMMethod;
            public int dmICMIntent;
            public int dmMediaType;
            public int dmDitherType;
            public int dmReserved1;
            public int dmReserved2;
            public int dmPanningWidth;
            public int dmPanningHeight;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public uint dwData;
            /// <summary>
            /// Number of bytes at lpData.
            /// </summary>
            public int cbData;
            public IntPtr lpData;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PRINTER_DEFAULTS
        {
            public IntPtr pDatatype;
            public IntPtr pDevMode;
            /// <summary>
            /// Only the access right is set; the datatype and DEVMODE pointers stay null, so the
            /// printer opens with its own defaults.
            /// </summary>
            public int DesiredAccess;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PRINTER_INFO_9
        {
            /// <summary>
            /// Level 9 carries only the per-user default DEVMODE, so SetPrinter at this level
            /// changes the current user's settings.
            /// </summary>
            public IntPtr pDevMode;
        }

        [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool SetDefaultPrinter(string Name);

        [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool OpenPrinter(string pPrinterName, out IntPtr phPrinter, ref PRINTER_DEFAULTS pDefault);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool ClosePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int DocumentProperties(IntPtr hwnd, IntPtr hPrinter, string pDeviceName, IntPtr pDevModeOutput, IntPtr pDevModeInput, int fMode);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool SetPrinter(IntPtr hPrinter, int Level, ref PRINTER_INFO_9 pPrinter, int Command);

        [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int DeviceCapabilities(string pDevice, string pPort, short fwCapability, IntPtr pOutput, IntPtr pDevMode);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        /// <summary>
        /// DEVMODE of each printer as it was before SetPrinterSetting, put back by
        /// ResetPrinterSetting.
        /// </summary>
        private readonly Dictionary<string, DEVMODE> _savedDevModes = new Dictionary<string, DEVMODE>();

        /// <summary>
        /// Applies the fields of devmode that are set (orientation, paper, copies, quality...) to
        /// the user's settings of the printer. moreThanOneCopy tells whether the driver prints the
        /// copies itself. False when the printer cannot be opened or updated.
        /// </summary>
        public bool SetPrinterSetting(string printerName, DEVMODE devmode, out bool moreThanOneCopy)
        {
            moreThanOneCopy = false;
            if (string.IsNullOrEmpty(printerName))
                return false;

            IntPtr hPrinter = IntPtr.Zero;
            IntPtr pDevMode = IntPtr.Zero;
            try
            {
                var defaults = new PRINTER_DEFAULTS { DesiredAccess = PRINTER_ACCESS_USE };
                if (!OpenPrinter(printerName, out hPrinter, ref defaults))
                    return false;

                // With a zero mode and no buffers, DocumentProperties returns the full DEVMODE
                // size in bytes, private driver data included; zero or a negative value ends the
                // call with false.
                int size = DocumentProperties(IntPtr.Zero, hPrinter, printerName, IntPtr.Zero, IntPtr.Zero, 0);
                if (size <= 0)
                    return false;
                // Freed in the finally block on every path, early returns included.
                pDevMode = Marshal.AllocHGlobal(size);
                if (DocumentProperties(IntPtr.Zero, hPrinter, printerName, pDevMode, IntPtr.Zero, DM_OUT_BUFFER) < 0)
                    return false;

                // Copies only the public fields; the driver's private bytes stay untouched in
                // pDevMode and are sent back with it later.
                DEVMODE current = (DEVMODE)Marshal.PtrToStructure(pDevMode, typeof(DEVMODE));
                // Saved before any change, so ResetPrinterSetting can restore the settings as they
                // were before this call.
                _savedDevModes[printerName] = current;

                // A zero mask means no field was requested; only the copy count below is applied.
                // When any bit is set, all the fields listed below are copied as a block and the
                // caller's bits are OR'ed into the existing mask.
                if (devmode.dmFields != 0)
                {
                    current.dmFields |= devmode.dmFields;
                    current.dmOrientation = devmode.dmOrientation;
                    current.dmPaperSize = devmode.dmPaperSize;
                    current.dmPaperLength = devmode.dmPaperLength;
                    current.dmPaperWidth = devmode.dmPaperWidth;
                    current.dmScale = devmode.dmScale;
                    current.dmDefaultSource = devmode.dmDefaultSource;
                    current.dmPrintQuality = devmode.dmPrintQuality;
                    current.dmColor = devmode.dmColor;
                    current.dmDuplex = devmode.dmDuplex;
                    current.dmYResolution = devmode.dmYResolution;
                    current.dmCollate = devmode.dmCollate;
                    current.dmMediaType = devmode.dmMediaType;
                }
                // A count of zero or less becomes 1; for example 3 stays 3 and 0 becomes 1.
                current.dmCopies = devmode.dmCopies > 0 ? devmode.dmCopies : (short)1;

                // Writes the edited public fields over the start of the same buffer, keeping the
                // private driver data after them.
                Marshal.StructureToPtr(current, pDevMode, false);
                // The same buffer is both input and output: the driver merges the edits and writes
                // back the settings it accepts, and a negative result means failure.
                if (DocumentProperties(IntPtr.Zero, hPrinter, printerName, pDevMode, pDevMode, DM_IN_BUFFER | DM_OUT_BUFFER) < 0)
                    return false;

                var info = new PRINTER_INFO_9 { pDevMode = pDevMode };
                if (!SetPrinter(hPrinter, 9, ref info, 0))
                    return false;

                // True only when more than one copy is requested and the device reports a copy
                // limit above 1. For example, 3 copies on a device reporting 1 (or -1 on error)
                // gives false.
                moreThanOneCopy = current.dmCopies > 1 && DeviceCapabilities(printerName, null, DC_COPIES, IntPtr.Zero, IntPtr.Zero) > 1;
                return true;
            }
            finally
            {
                // Runs after both the true and the false returns, so the buffer and the printer
                // handle are released on every exit.
                if (pDevMode != IntPtr.Zero)
                    Marshal.FreeHGlobal(pDevMode);
                if (hPrinter != IntPtr.Zero)
                    ClosePrinter(hPrinter);
            }
        }

        /// <summary>
        /// Puts back the settings the printer had before SetPrinterSetting.
        /// </summary>
        public void ResetPrinterSetting(string printerName)
        {
            DEVMODE saved;
            // Without a saved entry there is nothing to restore, so the method returns silently.
            if (string.IsNullOrEmpty(printerName) || !_savedDevModes.TryGetValue(printerName, out saved))
                return;

            IntPtr hPrinter = IntPtr.Zero;
            IntPtr pDevMode = IntPtr.Zero;
            try
            {
                var defaults = new PRINTER_DEFAULTS { DesiredAccess = PRINTER_ACCESS_USE };
                if (!OpenPrinter(printerName, out hPrinter, ref defaults))
                    return;
                // Takes the larger of the driver's size and the managed struct size, so
                // StructureToPtr stays inside the buffer. If DocumentProperties returns -1, the
                // size is Marshal.SizeOf(DEVMODE).
                int size = Math.Max(DocumentProperties(IntPtr.Zero, hPrinter, printerName, IntPtr.Zero, IntPtr.Zero, 0), Marshal.SizeOf(typeof(DEVMODE)));
                pDevMode = Marshal.AllocHGlobal(size);
                // Fills the buffer with the current settings so the driver-private bytes are the
                // driver's own; the saved public part is then written over them.
                DocumentProperties(IntPtr.Zero, hPrinter, printerName, pDevMode, IntPtr.Zero, DM_OUT_BUFFER);
                Marshal.StructureToPtr(saved, pDevMode, false);
                var info = new PRINTER_INFO_9 { pDevMode = pDevMode };
                // The results of the call above and of this one are not checked; the entry below
                // is removed either way.
                SetPrinter(hPrinter, 9, ref info, 0);
                _savedDevModes.Remove(printerName);
            }
            finally
            {
                if (pDevMode != IntPtr.Zero)
                    Marshal.FreeHGlobal(pDevMode);
                if (hPrinter != IntPtr.Zero)
                    ClosePrinter(hPrinter);
            }
        }
    }
}
