using System;
using System.Runtime.InteropServices;

namespace JCompoV3COM
{
    /// <summary>
    /// Interface COM du manager de CyvelixTab (signature de documents sur tablette).
    /// </summary>
    [ComVisible(true)]
    [Guid("bd263b71-2364-47c4-84ae-c37fb1169a83")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ICyvelixTabManager
    {
        [DispId(1)]
        void SetServerConfiguration(String protocol, String server, Int64 port, String root);

        [DispId(2)]
        void LaunchSignatureCyvelixTab(String lastname, String firstname, String title, String fileIn, out String fileOut);
    }
}
