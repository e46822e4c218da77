/*
 * Aucun is -1, so the default value 0 is unnamed.
 */
namespace AssistantBiblioCCAMLib.Models
{
    public enum PanierDeSoin
    {
        Aucun = -1,

        Sante100 = 1,

        Modere = 2,

        Libre = 3,

        CSS = 4,
    }
}
