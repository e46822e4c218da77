/*
 * Shows dialogs through the WinForms MessageBox and converts the J enums to and from MessageBox
 * types by matching member names.
 */
using System;
using System.Windows.Forms;

namespace CybeNo.JDialog
{
    public class JDialogStandard : IJDialog
    {
        public JDialogResult ShowJDialog(IntPtr ParentHandle, string Title, string Message, JDialogButtons Buttons,
            JDialogType MessageType, JDialogResult defaultButton = JDialogResult.None)
        {
            DialogResult result = DialogResult.None;
            MessageBoxIcon iconMessage = MessageBoxIcon.Asterisk;

            // Error, question and warning map to the Hand, Question and Exclamation icons; any
            // other type keeps the Asterisk icon.
            switch (MessageType)
            {
                case JDialogType.T_ERROR:
                    iconMessage = MessageBoxIcon.Hand;
                    break;
                case JDialogType.T_QUESTION:
                    iconMessage = MessageBoxIcon.Question;
                    break;
                case JDialogType.T_WARNING:
                    iconMessage = MessageBoxIcon.Exclamation;
                    break;
            }

            MessageBoxButtons button;

            // If no MessageBoxButtons member has the same name as Buttons, no box is shown and
            // result stays None.
            if (System.Enum.TryParse(Buttons.ToString(), out button))
                result =  MessageBox.Show(Message, Title, button, iconMessage);


            JDialogResult jresult;
            // A result with no JDialogResult member of the same name returns JDialogResult.None.
            if (System.Enum.TryParse(result.ToString(), out jresult))
                return jresult;
            else
                return JDialogResult.None;
        }

        public JDialogResult ShowCloseCyvelixDialog(IntPtr ParentHandle, DelegateOnEmailSentEventHandler onEmailAttempt)
        {

            
            // Asks a Yes/No question with an empty message text; the answer is converted by name,
            // as in ShowJDialog.
            var result = MessageBox.Show("", "Protection de vos données", MessageBoxButtons.YesNo , MessageBoxIcon.Question);

            if (System.Enum.TryParse(result.ToString(), out JDialogResult jresult))
                return jresult;
            else
                return JDialogResult.None;


        }


    }
}
