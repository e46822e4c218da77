/*
 * Outgoing COM event interface that AxSearchAMC declares as its event source.
 */
using CalleNix.Models;

using System.Runtime.InteropServices;

namespace CalleNix.AxControls
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("CB00F218-51A1-4593-B62E-648A63BF68A2")]
    public interface IAxSearchAMCEvents
    {
        [DispId(1)]
        void OnMutuelleSelected(IMutuelleSearchVM mutuelle);
    }
}
