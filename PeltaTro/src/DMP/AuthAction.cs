/*
 * Two actions numbered from 1, so a zero value matches neither member.
 */
namespace PeltaTro.DMP
{
    public enum AuthAction
    {
        Add = 1,
        Remove = 2
    }
}
