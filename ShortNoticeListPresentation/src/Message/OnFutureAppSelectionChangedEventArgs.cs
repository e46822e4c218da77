/*
 * Carries a nullable selection state: true, false, or null for neither.
 */
namespace ShortNoticeList.Message
{
    public class OnFutureAppSelectionChangedEventArgs
    {
        public bool? SelectionState { get; set; }
    }
}
