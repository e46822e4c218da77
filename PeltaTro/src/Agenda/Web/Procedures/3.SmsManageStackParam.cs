/*
 * Declares no members, so an instance carries no data.
 */
namespace PeltaTro.Agenda.Web.Procedures
{
    public class SmsManageStackParam
    {
    }
}
