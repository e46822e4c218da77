/*
 * Empty class whose type alone identifies the message it marks.
 */
namespace ShortNoticeList.Message
{
    public class ManageAssignementStartedEventArgs
    {
    }
}
