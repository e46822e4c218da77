/*
 * Unpacks fields of a BigInteger appointment key by shifting and masking: bits 0–15 patient id,
 * bit 32 emergency, bits 33–36 doctor id, bits 41–44 fauteuil, bits 49 upward DateTime ticks.
 */
using System;
using System.Linq;

namespace PeltaTro.Extensions
{
    public static class AppKeyExtension
    {
        public static byte CyvelixDoctorIdFromKey(this System.Numerics.BigInteger key)
        {
            return (byte)((key >> 33) & 0xF);
        }

        public static uint CyvelixPatientIdFromKey(this System.Numerics.BigInteger key)
        {
            return (uint)(key & 0xFFFF);
        }

        public static bool CyvelixIsEmergencyFromKey(this System.Numerics.BigInteger key)
        {
            return (((key >> 32) & 0x1) > 0);
        }

        public static byte CyvelixFauteuilFromKey(this System.Numerics.BigInteger key)
        {
            return (byte)((key >> 41) & 0xF);
        }

        /// <summary>
        /// Returns from a key the date of the RDV
        /// </summary>
        /// <param name="key">The appointment key</param>
        public static DateTime CyvelixRdvDateFromKey(this System.Numerics.BigInteger key)
        {
            // The long cast throws OverflowException if those high bits exceed a long, and
            // DateTime throws when the ticks pass its maximum.
            return new DateTime((long)(key >> 49));
        }
    }
}
