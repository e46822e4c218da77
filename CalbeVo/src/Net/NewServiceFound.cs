/*
 * Callback receiving one ServiceDescription for a newly found service.
 */
namespace CalbeVo.Net
{
    public delegate void NewServiceFound(ServiceDescription address);
}
