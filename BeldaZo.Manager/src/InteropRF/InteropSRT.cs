using System;
using System.Runtime.InteropServices;

namespace BeldaZo.Manager.InteropRF
{
    /// <summary>
    /// Entry points of the SESAM-Vitale SRT library (CCAM reference tables) that SRTManager
    /// calls. Every function answers 0 on success, otherwise an error code for ErrorManager.
    /// </summary>
    public static class InteropSRT
    {
        private const string DLL_SRT = "srtw32.dll";

        /// <summary>
        /// Set once the library answered 0 to SRT_InitLIB2, cleared by a successful SRT_TermLIB.
        /// </summary>
        public static bool SRT_IsLibInit;

        [DllImport(DLL_SRT, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        internal static extern ushort SRT_InitLIB2(string pcheminFichierIni);

        [DllImport(DLL_SRT, CallingConvention = CallingConvention.StdCall)]
        internal static extern ushort SRT_TermLIB();

        [DllImport(DLL_SRT, CallingConvention = CallingConvention.StdCall)]
        internal static extern ushort SRT_LireVersion(IntPtr pZDataOut, ref int pTailleZone);

        [DllImport(DLL_SRT, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        internal static extern ushort SRT_ConsulterDonnee(string identifiant, string dateReference, IntPtr pZDataIn, int tailleDataIn,
            IntPtr pZDataOut, ref int pTailleZone);
    }
}
