/*
 * Carries two independent flags, Failed and Assigned.
 */
namespace ShortNoticeList.Message
{
    public class ManageAssignAppointementArgs
    {
        public bool Failed { get; set; }
        public bool Assigned { get; set; }
    }
}
