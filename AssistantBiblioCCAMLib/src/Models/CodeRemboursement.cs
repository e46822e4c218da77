/*
 * Values start at 1, so the default 0 matches no member.
 */
namespace AssistantBiblioCCAMLib.Models
{
    public enum CodeRemboursement
    {
        Remboursable = 1,
        NonRemboursable = 2,
        RemboursementExceptionel = 3,
    }
}
