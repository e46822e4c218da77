namespace Cyvelix.Presentation.Controls
{
    /// <summary>
    /// Answer of a themed message window. None (0) is the value left when no button was chosen.
    /// </summary>
    public enum MsgResponse
    {
        None,
        Ok,
        Cancel,
        Yes,
        No,
        Close,
        Abort,
        Retry,
        Ignore,
        OK = Ok,
        CANCEL = Cancel,
        YES = Yes,
        NO = No,
        ABORT = Abort,
        RETRY = Retry,
        IGNORE = Ignore
    }

    /// <summary>
    /// Kind of a themed message; the values follow the order of the COM dialog types
    /// (error, warning, question, info), Default standing for "undefined" (99).
    /// </summary>
    public enum MsgType
    {
        Error,
        Warning,
        Question,
        Info,
        Normal,
        Validation,
        Default = 99
    }
}
