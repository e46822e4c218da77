namespace ShortNoticeList.Message
{
    /// <summary>
    /// Class OnOpenAboutArgs.
    /// </summary>
    public class OnOpenAboutArgs : MessageBoxArgs
    {
    }
}
