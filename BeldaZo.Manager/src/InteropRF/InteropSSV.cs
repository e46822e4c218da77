using System;
using System.Runtime.InteropServices;
using System.Text;

namespace BeldaZo.Manager.InteropRF
{
    /// <summary>
    /// Entry points of the SESAM-Vitale SSV library (card reader) that SSVManager calls. Every
    /// function answers 0 on success, otherwise an error code for ErrorManager.
    /// </summary>
    public static class InteropSSV
    {
        private const string DLL_SSV = "ssvw32.dll";

        /// <summary>
        /// Set once the library answered 0 to SSV_InitLIB2, cleared by a successful SSV_TermLIB.
        /// </summary>
        public static bool SSV_IsLibInit;

        [DllImport(DLL_SSV, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        internal static extern ushort SSV_InitLIB2(string pcheminFichierIni);

        [DllImport(DLL_SSV, CallingConvention = CallingConvention.StdCall)]
        internal static extern ushort SSV_TermLIB();

        [DllImport(DLL_SSV, CallingConvention = CallingConvention.StdCall)]
        internal static extern ushort SSV_LireConfig(IntPtr pZDataOut, ref int pTailleZone);

        [DllImport(DLL_SSV, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        internal static extern ushort SSV_LireDateLecteur(string nomRessourceLecteur, StringBuilder pDateHeure);

        [DllImport(DLL_SSV, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        internal static extern ushort SSV_MajDateLecteur(string nomRessourceLecteur, string pDateHeure);

        [DllImport(DLL_SSV, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        internal static extern ushort SSV_LireCartePS(string nomRessourcePS, string nomRessourceLecteur, string codePorteurPS,
            IntPtr pZDataOut, ref int pTailleZone);

        [DllImport(DLL_SSV, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        internal static extern ushort SSV_LireDroitsVitale(string nomRessourcePS, string nomRessourceLecteur, string codePorteurPS,
            string dateConsultation, IntPtr pZDataOut, ref int pTailleZone);
    }
}
