/*
 * Two-way choice, classic or inverted, used by the converters.
 */
namespace LordaLin.Converters
{
    public enum ResultWay
    {
        Classic  = 0,
        Inverted = 1
    }
}
