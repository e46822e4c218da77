/*
 * Date filter modes: before, after, in between, or today.
 */
namespace CalbeVo.OnlineService
{
    public enum EDateFilter
    {
        BEFORE,
        AFTER,
        IN_BETWEEN,
        TODAY
    }
}
