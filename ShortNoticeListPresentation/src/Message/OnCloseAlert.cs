/*
 * Holds a component; AppResources closes it only if it is a RadDesktopAlert.
 */
namespace ShortNoticeList.Message
{
    public class OnCloseAlert
    {
        public object Component { get; set; }
    }
}
