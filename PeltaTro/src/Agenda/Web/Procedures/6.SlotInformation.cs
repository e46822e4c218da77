/*
 * Two flags for a slot: whether it is open and whether it is a special closing time.
 */
namespace PeltaTro.Agenda.Web.Procedures
{
    public class SlotInformation
    {
        public bool IsOpen { get; set; }
        public bool IsSpecialClosingTime { get; set; }
    }
}
