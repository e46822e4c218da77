/*
 * Three result states with implicit values 0, 1 and 2: UNMANAGED, LOGINFAILED and OK.
 */
namespace CalbeVo.Application
{
    public enum EIMPERSONATION
    {
        UNMANAGED,
        LOGINFAILED,
        OK,
    }
}
