/*
 * Two-value enumeration separating a USER scope from a COMPUTER scope.
 */
namespace CalbeVo.Application
{
    public enum BootScope
    {
        USER,
        COMPUTER,
    }
}
