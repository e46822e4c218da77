/*
 * Keeps the native window handle of each named application window so that code needing an HWND can
 * look it up by name. RegisterWindow stores one handle per name and a newer registration replaces
 * the older one. GetWindowHandle returns IntPtr.Zero for unknown names. A
 * CARTEVITALEWINDOW_CLOSING notification on the default MVVM Light messenger removes the Carte
 * Vitale entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Interop;

using CalbeVo.Diagnostic;

namespace LordaLin.Services
{
    public class WindowInteropHelperService : IWindowInteropHelperService
    {
        private readonly ILogManager _logger;
        private const string LogPrefix = "WindowInteropHelperService";

        public WindowInteropHelperService(ILogManager logger)
        {
            _logger = logger;

            // Registered in the constructor, so the closing notification is handled from the
            // moment the service exists.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, x =>
            {
                if (x.Notification == MvvmMessengerHelper.CARTEVITALEWINDOW_CLOSING)
                {
                    if (Handles.ContainsKey(WindowName.CarteVitaleWindow))
                        Handles.Remove(WindowName.CarteVitaleWindow);
                }
            });
        }

        private Dictionary<WindowName, IntPtr> Handles = new Dictionary<WindowName, IntPtr>();
        /// <summary>
        /// Returns IntPtr.Zero both for an unregistered name and when the lookup throws.
        /// </summary>
        public IntPtr GetWindowHandle(WindowName name)
        {
            try
            {
                if (!Handles.ContainsKey(name))
                    return IntPtr.Zero;

                var record = Handles.Single(s => s.Key == name);
                return record.Value;
            }
            catch(Exception e)
            {
                _logger?.Error($"WindowInteropHelperService - {nameof(GetWindowHandle)}", e, false);
            }

            return IntPtr.Zero;
        }

        public bool RegisterWindow(WindowName name, System.Windows.Window window)
        {
            if (window == null)
                return false;
            
            try
            {
                var interOps = new WindowInteropHelper(window);
                // EnsureHandle creates the native window if needed, so a window can be registered
                // before it is shown. A zero handle makes the method return false and stores
                // nothing.
                var handle = interOps.EnsureHandle();

                if (IntPtr.Zero != handle)
                {
                    // Removing the old entry first lets Add replace the handle instead of throwing
                    // on a duplicate key.
                    if (Handles.ContainsKey(name))
                        Handles.Remove(name);

                    Handles.Add(name, handle);
                    return true;
                }
            }
            catch (Exception e)
            {
                _logger?.Error($"WindowInteropHelperService - {nameof(RegisterWindow)}", e, false);
            }

            return false;
        }
    }
}
