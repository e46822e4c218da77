using CalbeVo.Diagnostic;

namespace CybeNo
{
    /// <summary>
    /// The log of the service and of the hub relays: a CalbeVo log under the service's own name.
    /// </summary>
    public interface ICyvelixLogManager : ILogManager
    {
    }
}
