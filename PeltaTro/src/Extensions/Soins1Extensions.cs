/*
 * Turns the 32-bit disjointes mask of a care entry into tooth numbers, one for each set bit. A
 * null entry or a zero mask yields nothing.
 */
using PeltaTro.EntitiesV3;
using System.Collections.Generic;

namespace PeltaTro.Extensions
{
    public static class Soins1Extensions
    {
        public static IEnumerable<uint> GetDents(this Soin1V3 soin)
        {
            if (soin != null && soin.disjointes != 0)
            {
                // z starts at the top bit for i = 32 and halves each step, so position i tests bit
                // i-1. Positions 25–32 give 41–48, 17–24 give 31–38, 9–16 give 21–28, and 1–8 give
                // 11–18. For example, mask 0x101 yields 21, then 11.
                uint z = 0x80000000;
                for (int i = 32; i > 0; i--)
                {
                    if ((soin.disjointes & z) > 0)
                    {
                        if (i > 24)
                        {
                            yield return (uint)(40 + (i - 24));
                        }
                        else if (i > 16)
                        {
                            yield return (uint)(30 + (i - 16));
                        }
                        else if (i > 8)
                        {
                            yield return (uint)(20 + (i - 8));
                        }
                        else
                        {
                            yield return (uint)(10 + i);
                        }

                    }
                    z /= 2;
                }
            }
        }
    }
}
