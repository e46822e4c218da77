/*
 * Comparison outcomes: False 0, True 1, IdenticalSlot 2, IdenticalSchedule 3.
 */
namespace PeltaTro.Extensions
{
    public enum EqualityCompare
    {
        False = 0,
        True,
        IdenticalSlot,
        IdenticalSchedule
    }
}
