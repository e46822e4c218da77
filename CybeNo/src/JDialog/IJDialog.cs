using System;
using System.Windows;
using System.Windows.Interop;

namespace CybeNo.JDialog
{
    /// <summary>
    /// Reports the result of the e-mail send started from the close dialog. ErrorMessage is set
    /// only when Success is false.
    /// </summary>
    public delegate void DelegateOnEmailSentEventHandler(object sender, OnEmailSentEventArgs e);

    /// <summary>
    /// class used to handle CyvelixService dialog
    /// </summary>
	public interface IJDialog
	{
		/// <summary>
		/// Use to call the XMessageBox by using COM for CyvelixService.
		/// </summary>
		/// <param name="ParentHandle">
		/// Use to get the window on which the XMessageBox must be shown.
		/// </param>
		/// <param name="Title">
		/// Use XMessageBox title.
		/// </param>
		/// <param name="Message">
		/// Use XMessageBox message.
		/// </param>
		/// <param name="Buttons">
		/// Use to know wich type of buttons must be shown.
		/// </param>
		/// <param name="MessageType">
		/// Use to know wich message type to show (Question, Warning, Error ...)
		/// </param> 
		/// <returns>
		/// The button the user has clicked
		/// </returns>
		JDialogResult ShowJDialog(IntPtr ParentHandle, string Title, string Message, JDialogButtons Buttons, JDialogType MessageType, JDialogResult DefaultButton = JDialogResult.None);

        /// <summary>
        /// Use to call the ShowCloseCyvelixDialog by using COM for CyvelixService.
        /// </summary>
        /// <param name="ParentHandle">
		/// Use to get the window on which the ShowCloseCyvelixDialog must be shown.
        /// </param>
        /// <returns>
		/// The button the user has clicked
        /// </returns>
		JDialogResult ShowCloseCyvelixDialog(IntPtr ParentHandle, DelegateOnEmailSentEventHandler OnEmailSent);
    }
}
