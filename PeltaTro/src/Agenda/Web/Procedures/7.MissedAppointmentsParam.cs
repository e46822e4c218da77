/*
 * Carries only an array of patient ids as input.
 */
namespace PeltaTro.Agenda.Web.Procedures
{
    public class MissedAppointmentsParam
    {
        public int[] PatientIds { get; set; }
    }
}
