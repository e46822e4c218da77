/*
 * Treats a phone string as mobile purely by its prefix, 06, 07, +336 or +337, with no trimming, so
 * a leading space fails; null gives false.
 */
using System;

namespace PeltaTro.Helpers
{
    public class SimpleTelMobileTesterHelper
    {
        public static bool IsMobilePhone(string strMobile)
        {
            if (strMobile == null) return false;

            if (strMobile.StartsWith("06") || strMobile.StartsWith("07") ||
                strMobile.StartsWith("+336") || strMobile.StartsWith("+337"))
                return true;

            return false;
        }
    }
}
