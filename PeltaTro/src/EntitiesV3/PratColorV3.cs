/*
 * Supplies fixed default colours keyed by practitioner position, plus a separate holder for a
 * colour string read through FileIniConversion.
 */
using System;
using System.Collections.Generic;

namespace PeltaTro.EntitiesV3
{
    public class PratColorV3
    {
        /// <summary>
        /// Shared by every instance and filled once by the static constructor before first use.
        /// </summary>
        private static Dictionary<int, Color> colors = new Dictionary<int, Color>();

        static PratColorV3()
        {
            // Keys run 0 through 9 because each later entry pre-increments i; key 0 is stored but
            // GetDefault never returns it.
            var i = 0;
            colors[i] = new Color { R = 0, G = 0, B = 0 };
            colors[++i] = new Color { R = 51, G = 154, B = 149 };
            colors[++i] = new Color { R = 206, G = 31, B = 62 };
            colors[++i] = new Color { R = 140, G = 0, B = 105 };
            colors[++i] = new Color { R = 249, G = 144, B = 0 };
            colors[++i] = new Color { R = 167, G = 187, B = 187 };
            colors[++i] = new Color { R = 97, G = 0, B = 238 };
            colors[++i] = new Color { R = 51, G = 204, B = 153 };
            colors[++i] = new Color { R = 51, G = 153, B = 153 };
            colors[++i] = new Color { R = 207, G = 29, B = 62 };
        }

        public static Color GetDefault(int practitionerPosition)
        {
            // Only positions 1 to 9 pass, so 0, negatives and 10 or more throw ArgumentException
            // before the dictionary lookup.
            if (practitionerPosition <= 0 || practitionerPosition > 9)
            {
                throw new ArgumentException("La position du praticien n'est pas prise en compte");
            }

            return colors[practitionerPosition];
        }

    }

    public class PratColorV3ForReading
    {
        [FileIniConversion("CabClr", "CabClr")]

        public string CabClr { get; set; }
    }
}
