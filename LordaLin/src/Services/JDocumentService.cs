/*
 * Passes a file path to another running desktop window through a WM_COPYDATA message. If no window
 * matches the given class and title, the file is opened with the system's default handler instead.
 * The PrintDataIdentifier travels in dwData, so the receiver can tell which kind of document
 * arrived. Any exception is swallowed, so callers never see a failure.
 */
using BridgeToolLib;
using CalbeVo;
using CalbeVo.Diagnostic;
using System;
using System.Runtime.InteropServices;
using CalbeVo.Helpers;

namespace LordaLin.Services
{
    public class JDocumentService : IJDocumentService
    {
		private ILogManager _logger = null;
        public JDocumentService(ILogManager logger)
        {
            _logger = logger;
		}

        public void SendPdfToCyvelix(string file, PrintDataIdentifier dataIdentifier)
        {
            IntPtr lpdata = IntPtr.Zero;
            try
            {
                int hWindow = MessageWindowsHelper.FindWindow("CYVELIX", "Cyvelix:W");
                if (hWindow == 0)
                {
                    System.Diagnostics.Process.Start(file);
                    return;
                }

                // Adds one byte for the terminating null that StringToHGlobalAnsi appends;
                // "C:\a.pdf" (8 characters) is sent as 9 bytes.
                int size = file.Length + 1;

                lpdata = Marshal.StringToHGlobalAnsi(file);

                MessageWindowsHelper.COPYDATASTRUCT data = new MessageWindowsHelper.COPYDATASTRUCT
                {
                    dwData = (IntPtr)(int)dataIdentifier,
                    cbData = size,
                    lpData = lpdata
                };

                MessageWindowsHelper.SendMessage(hWindow, MessageWindowsHelper.WM_COPYDATA, 0, ref data);

                int lastError = Marshal.GetLastWin32Error();
                if (lastError != 0)
                {
                    string errmsg = String.Format("SendMessage(WM_COPYDATA) failed w/err 0x{0:X}", lastError);
                    _logger.Error(errmsg);
                }
            }
            catch (Exception)
            {
                //  ne rien faire
            }
            finally
            {
                if (lpdata != IntPtr.Zero)
                {
                    // Freed in finally, so the unmanaged copy is released whether the message was
                    // sent, failed or threw.
                    Marshal.FreeHGlobal(lpdata);
                }
            }
        }
    }
}
