namespace JCFrameworkUILib.MessageBox
{
    /// <summary>
    /// Button chosen in a JCMessageBox. None is the value before any choice; OK is the same
    /// answer as Ok under the spelling some callers use.
    /// </summary>
    public enum JCMessageBoxResult
    {
        None,
        Ok,
        Cancel,
        Yes,
        No,
        Close,
        OK = Ok
    }

    /// <summary>
    /// Button sets of a JCMessageBox; Ok and YESNO are the spellings some callers use.
    /// </summary>
    public enum JCMessageBoxButtons
    {
        OK,
        OKCancel,
        OKClose,
        YesNo,
        YesNoCancel,
        Close,
        Ok = OK,
        YESNO = YesNo
    }

    /// <summary>
    /// Icon of a JCMessageBox. Hand is the error icon and Warning the alert icon, as in the
    /// Windows message box; QUESTION is the spelling some callers use.
    /// </summary>
    public enum JCMessageBoxImage
    {
        Default,
        Information,
        OK,
        Question,
        Alert,
        Error,
        Hand = Error,
        Warning = Alert,
        QUESTION = Question
    }
}
