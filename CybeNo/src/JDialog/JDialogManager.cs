/*
 * Static entry point for dialogs. Both methods forward to a single JPresDialog that is created on
 * first use and kept in a static field, so every caller shares that instance.
 */
using System;

namespace CybeNo.JDialog
{
    /// <summary>
    /// Reports whether an email attempt succeeded, along with an error message text.
    /// </summary>
    public class OnEmailSentEventArgs : EventArgs
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
    }
    public class JDialogManager
    {
        private static IJDialog diag;
        private static IJDialog Diag
        {
            get
            {
                if (diag == null)
                {
                    diag = new JPresDialog();
                }
                return diag;
            }
        }

        public static JDialogResult ShowJDialog(IntPtr ParentHandle, string Title, string Message, JDialogButtons Buttons, JDialogType MessageType, JDialogResult DefaultSelection = JDialogResult.None)
        {
            return Diag.ShowJDialog(ParentHandle, Title, Message, Buttons, MessageType, DefaultSelection);
        }

        public static JDialogResult ShowCloseCyvelixDialog(IntPtr ParentHandle, DelegateOnEmailSentEventHandler OnEmailAttempt)
        {
            return Diag.ShowCloseCyvelixDialog(ParentHandle, OnEmailAttempt);
        }
    }
}
