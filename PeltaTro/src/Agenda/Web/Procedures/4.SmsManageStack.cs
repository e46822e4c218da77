/*
 * Holds a single integer result, NbOfUpdates, and nothing else.
 */
namespace PeltaTro.Agenda.Web.Procedures
{
    public class SmsManageStack
    {
        public int NbOfUpdates { get; set; }
    }
}
