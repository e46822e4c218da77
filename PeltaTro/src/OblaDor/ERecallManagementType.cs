/*
 * Recall handling modes AUTO (0, the default), UI (1) and NO (2).
 */
namespace PeltaTro.OblaDor
{
    public enum ERecallManagementType
    {
        AUTO,
        UI,
        NO
    }
}
