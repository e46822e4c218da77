/*
 * Turns a fixed-size char buffer into a string by cutting it at the first NUL and optionally
 * trimming whitespace; the static flag turns trimming off for every caller at once.
 */
using System;

namespace Cyvelix.WebApi.Client.Helper
{
    public static class CaldelixHelper
    {
        /// <summary>
        /// Process-wide switch; when true it overrides withTrim.
        /// </summary>
        public static bool bBypassStrTrim = false;

        public static string GetString(char[] charArray, bool withTrim = true)
        {
            try
            {
                string s = new string(charArray);
                // Example: ['A','B','\0','x'] gives "AB"; with no NUL the whole array is kept.
                int index = s.IndexOf('\0');
                if (index < 0)
                {
                    index = s.Length;
                }
                s = s.Substring(0, index);

                if (withTrim && !CaldelixHelper.bBypassStrTrim)
                {
                    s = s.Trim();
                }

                return s;
            }
            catch
            {
                // an error occured while converting into a string
                // probably because the charArray contains bad char
                return null;
            }
        }
    }
}
