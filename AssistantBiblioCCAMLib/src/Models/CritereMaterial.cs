/*
 * Material criterion kinds, with Aucun as the zero default.
 */
namespace AssistantBiblioCCAMLib.Models
{
    public enum CritereMaterial
    {
        Aucun = 0,
        Alliage = 1,
        Materiau = 2,
    }
}
