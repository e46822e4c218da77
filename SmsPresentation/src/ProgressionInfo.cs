/*
 * Holds the current status text, starting empty; ForegroundWindowHelper reads and writes it under
 * its lock.
 */
namespace OblaDor.Sms.Presentation
{
    public class ProgressionInfo
    {
        public string MsgStatus
        {
            get => _msgStatus;

            set
            {
                _msgStatus = value;
            }
        }
        string _msgStatus = "";
    }
}
