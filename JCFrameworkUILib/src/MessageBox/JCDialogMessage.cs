using System;
using GalaSoft.MvvmLight.Messaging;

namespace JCFrameworkUILib.MessageBox
{
    /// <summary>
    /// Asks the window registered on the token to show a JCMessageBox: Content is the message,
    /// Caption the title; the window hands the button chosen back through ProcessCallback.
    /// </summary>
    public class JCDialogMessage : GenericMessage<string>
    {
        public string Caption { get; set; }
        public JCMessageBoxButtons Button { get; set; }
        public JCMessageBoxImage Icon { get; set; }
        public Action<JCMessageBoxResult> Callback { get; private set; }

        public JCDialogMessage(string content, string caption, Action<JCMessageBoxResult> callback)
            : this(null, content, caption, callback)
        {
        }

        public JCDialogMessage(object sender, string content, string caption, Action<JCMessageBoxResult> callback,
            JCMessageBoxImage icon = JCMessageBoxImage.Information, JCMessageBoxButtons button = JCMessageBoxButtons.OK)
            : base(sender, content)
        {
            Caption = caption;
            Callback = callback;
            Icon = icon;
            Button = button;
        }

        public void ProcessCallback(JCMessageBoxResult result)
        {
            Callback?.Invoke(result);
        }
    }

    /// <summary>
    /// A JCDialogMessage showing an error with a single OK button.
    /// </summary>
    public class JCDialogErrorMessage : JCDialogMessage
    {
        public JCDialogErrorMessage(string content, string caption, Action<JCMessageBoxResult> callback = null)
            : this(null, content, caption, callback)
        {
        }

        public JCDialogErrorMessage(object sender, string content, string caption, Action<JCMessageBoxResult> callback)
            : base(sender, content, caption, callback, JCMessageBoxImage.Error, JCMessageBoxButtons.OK)
        {
        }
    }

    /// <summary>
    /// Asks the window registered on the token to close; Content becomes its DialogResult.
    /// </summary>
    public class JCloseMessage : GenericMessage<bool>
    {
        public JCloseMessage(bool content, object sender = null) : base(sender, content)
        {
        }
    }
}
