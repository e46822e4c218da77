/*
 * Three chapter values, the names used in JaSettings' summaries.
 */
namespace PeltaTro.Agenda.Web
{
    public enum JaSettingsChapters
    {
        Fauteuils,
        Mobile,
        Navigation
    }
}
