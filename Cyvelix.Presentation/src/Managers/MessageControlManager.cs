using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using Cyvelix.Presentation.Controls;

namespace Cyvelix.Presentation.Managers
{
    /// <summary>Called with the response the user chose in a message.</summary>
    public delegate void DisplayMessageCallbackAction(MsgResponse response);

    /// <summary>
    /// Shows messages: in a MessageControl found by its name (DisplayMessage), or in a modal
    /// message window owned by a native window handle (ShowJDialog).
    /// </summary>
    public partial class MessageControlManager
    {
        private static readonly MessageControlManager _instance = new MessageControlManager();

        private readonly Dictionary<string, WeakReference<MessageControl>> _controls = new Dictionary<string, WeakReference<MessageControl>>();

        public static MessageControlManager GetInstance => _instance;

        internal void Register(MessageControl control)
        {
            if (!string.IsNullOrEmpty(control.Name))
                lock (_controls)
                    _controls[control.Name] = new WeakReference<MessageControl>(control);
        }

        internal void Unregister(MessageControl control)
        {
            lock (_controls)
                if (!string.IsNullOrEmpty(control.Name) && _controls.TryGetValue(control.Name, out var reference)
                    && reference.TryGetTarget(out var registered) && registered == control)
                    _controls.Remove(control.Name);
        }

        /// <summary>
        /// Shows the message in the MessageControl named controlName; when no such control is
        /// loaded, in a modal message window. The callback gets the button chosen.
        /// </summary>
        public void DisplayMessage(object sender, string messageId, string controlName, MsgType type, string title, string message, DisplayMessageCallbackAction callback = null, params MsgResponse[] buttons)
        {
            MessageControl control = null;
            lock (_controls)
                if (controlName != null && _controls.TryGetValue(controlName, out var reference))
                    reference.TryGetTarget(out control);

            if (control != null)
            {
                control.Dispatcher.Invoke(() => control.Show(messageId, type, title, message, callback, buttons));
                return;
            }
            buttons = buttons == null || buttons.Length == 0 ? new[] { MsgResponse.Ok } : buttons;
            var window = new MessageControlWindow(title, message, type, buttons, buttons[0], r => callback?.Invoke(r));
            window.ShowDialog();
        }

        /// <summary>Shows a modal message window owned by the given window handle; returns the button chosen (None if closed without one).</summary>
        public static MsgResponse ShowJDialog(IntPtr parentHandle, string title, string message, MsgType type, MsgResponse[] buttons, MsgResponse defaultButton)
        {
            var window = new MessageControlWindow(title, message, type, buttons, defaultButton, null);
            if (parentHandle != IntPtr.Zero)
                new WindowInteropHelper(window).Owner = parentHandle;
            window.ShowDialog();
            return window.DResult;
        }
    }
}
