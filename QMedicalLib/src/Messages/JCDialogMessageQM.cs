using JCFrameworkUILib.MessageBox;
using System;

namespace QMedicalLib.Messages
{
    /// <summary>
    /// A dialog message preset to a question icon with Yes and No buttons, leaving content, caption
    /// and callback to the caller.
    /// </summary>
    public class JCDialogMessageQM : JCDialogMessage
    {
        public JCDialogMessageQM(object sender, string content, string caption, Action<JCMessageBoxResult> callback) 
            : base(sender, content, caption, callback, JCMessageBoxImage.Question, JCMessageBoxButtons.YesNo) { }
    }
}
