namespace ShortNoticeList.Message
{
    /// <summary>
    /// Class OnEntrySelectionFinishedArgs.
    /// </summary>
    public class OnEntrySelectionFinishedArgs
    {
    }
}
