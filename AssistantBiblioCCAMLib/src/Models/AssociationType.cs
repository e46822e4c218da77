/*
 * Two values: Parent as 0 and Enfant as 1.
 */
namespace AssistantBiblioCCAMLib.Models
{
    public enum AssociationType
    {
        Parent = 0,
        Enfant = 1,
    }
}
