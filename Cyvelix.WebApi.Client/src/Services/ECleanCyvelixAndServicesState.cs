/*
 * Five states from INIT to START_CYVELIX, valued 0 to 4 in declared order.
 */
namespace Cyvelix.WebApi.Client.Services
{
    public enum ECleanCyvelixAndServicesState
    {
        INIT = 0,
        STOP_CYVELIX = 1,
        STOP_SERVICES = 2,
        START_SERVICES = 3,
        START_CYVELIX = 4
    }
}
