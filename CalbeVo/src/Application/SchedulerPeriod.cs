/*
 * Two scheduling granularities: MINUTE has value 0 and DAILY has value 1.
 */
namespace CalbeVo.Application
{
    public enum SchedulerPeriod
    {
        MINUTE,
        DAILY
    }
}
