namespace ShortNoticeList.Message
{
    /// <summary>
    /// Class ProcessMessageBoxArgs.
    /// </summary>
    public class ProcessMessageBoxArgs : MessageBoxArgs
    {
    }
}
