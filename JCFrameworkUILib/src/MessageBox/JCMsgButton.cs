/*
 * Plain data for one message box button: a caption plus show, default and escape flags, all false
 * until JCMessageBoxViewModel sets them.
 */
namespace JCFrameworkUILib.MessageBox
{
    public class JCMsgButton
    {
        public string Name { get; set; }
        public bool IsShow { get; set; }
        public bool IsDefault { get; set; }
        public bool IsEscape { get; set; }

        public JCMsgButton()
        {
            Name = "";
            IsShow = IsDefault = IsEscape = false;
        }

        public JCMsgButton(string name)
        {
            Name = name;
            IsShow = IsDefault = IsEscape = false;
        }
    }
}
