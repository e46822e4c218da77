using System;
using System.Runtime.InteropServices;

namespace CalbeVo.Application
{
    /// <summary>
    /// Installation state of a product feature, as Windows Installer reports it.
    /// </summary>
    public enum INSTALLSTATE
    {
        INSTALLSTATE_NOTUSED = -7,
        INSTALLSTATE_BADCONFIG = -6,
        INSTALLSTATE_INCOMPLETE = -5,
        INSTALLSTATE_SOURCEABSENT = -4,
        INSTALLSTATE_MOREDATA = -3,
        INSTALLSTATE_INVALIDARG = -2,
        INSTALLSTATE_UNKNOWN = -1,
        INSTALLSTATE_BROKEN = 0,
        INSTALLSTATE_ADVERTISED = 1,
        INSTALLSTATE_ABSENT = 2,
        INSTALLSTATE_LOCAL = 3,
        INSTALLSTATE_SOURCE = 4,
        INSTALLSTATE_DEFAULT = 5
    }

    /// <summary>
    /// Asks Windows Installer about the features of one installed product.
    /// </summary>
    public class MsiManager
    {
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        private static extern INSTALLSTATE MsiQueryFeatureState(string szProduct, string szFeature);

        private readonly string _productCode;

        public MsiManager(Guid productCode)
        {
            _productCode = productCode.ToString("B").ToUpperInvariant();
        }

        public INSTALLSTATE GetFeatureState(string feature)
        {
            return MsiQueryFeatureState(_productCode, feature);
        }
    }
}
