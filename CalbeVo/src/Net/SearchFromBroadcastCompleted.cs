/*
 * Callback receiving the single ServiceDescription discovered by a broadcast search.
 */
namespace CalbeVo.Net
{
    public delegate void SearchFromBroadcastCompleted(ServiceDescription serviceDiscovered);
}
