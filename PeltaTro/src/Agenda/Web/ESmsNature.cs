/*
 * SMS kinds; the SMS contract cast chooses REMINDER or FIRST_DATE from PatientId.
 */
namespace PeltaTro.Agenda.Web
{
    public enum ESmsNature
    {
        NONE,
        REMINDER,
        MULTICRITERIA,
        FIRST_DATE
    }
}
