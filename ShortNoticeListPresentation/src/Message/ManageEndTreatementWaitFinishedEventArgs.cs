/*
 * Carries a Reload flag that starts true unless set otherwise.
 */
namespace ShortNoticeList.Message
{
    public class ManageEndTreatementWaitFinishedEventArgs
    {
        public bool Reload { get; set; } = true;
    }
}
