/*
 * CyvelixTypeActe stores a set of colors from a fixed palette of sixteen and converts it to and
 * from a ushort code in which bit i stands for the color whose Index is i. CyvelixColor builds the
 * palette lazily, once, and shares it as a single static list. The decoding constructor looks
 * colors up by position, so each color's Index must equal its place in that list.
 */
using System.Collections.Generic;
using System.Linq;

namespace PeltaTro.Helpers
{
    public class CyvelixTypeActe
    {
        public List<CyvelixColor> Colors { get; private set; }

        public CyvelixTypeActe()
        {
            Colors = new List<CyvelixColor>();
        }

        /// <summary>
        /// Decodes a code by testing bits 0 to 15 against the palette: 5, binary 101, yields Noir
        /// at index 0 and Vert at index 2.
        /// </summary>
        public CyvelixTypeActe(ushort code)
        {
            Colors = new List<CyvelixColor>();

            if (code < 0) return;

            for (ushort i = 0; i < CyvelixColor.CyvelixRegisteredColors.Count; ++i)
            {
                if ((code & (1 << i)) != 0)
                {
                    Colors.Add(CyvelixColor.CyvelixRegisteredColors.ElementAt(i));
                }
            }
        }

        public bool AddColor(CyvelixColor color)
        {
            // Accepts a color only if its Value matches a registered one, but stores the passed
            // instance, so that instance's own Index is what ToCode later uses; a color with no
            // match returns false and leaves the list unchanged.
            var existingColor = CyvelixColor.CyvelixRegisteredColors.FirstOrDefault(c => c.Value == color.Value);

            if (existingColor != null)
            {
                Colors.Add(color);

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Sums 1 &lt;&lt; Index over the colors, so Noir plus Vert gives 1 + 4 = 5; a color listed
        /// twice adds its bit twice, so Rouge twice gives 4, the bit of Vert.
        /// </summary>
        public ushort ToCode()
        {
            var typeCode = 0;

            foreach (var color in Colors)
            {
                typeCode += (1 << color.Index);
            }

            return (ushort)typeCode;
        }
    }

    public class CyvelixColor
    {
        private static List<CyvelixColor> _cyvelixRegisteredColors;

        public int Index { get; set; }
        public string Name { get; set; }
        public int Value { get; set; }

        public static List<CyvelixColor> CyvelixRegisteredColors
        {
            get
            {
                // Materializes the iterator on first access and caches the list; each later access
                // returns that same instance, so changes made to it are seen by all callers.
                _cyvelixRegisteredColors = _cyvelixRegisteredColors ?? RegisterColors().ToList();

                return _cyvelixRegisteredColors;
            }
        }

        private static IEnumerable<CyvelixColor> RegisterColors()
        {
            // Starts at -1 so the first pre-increment yields 0 and each entry's Index matches its
            // position, from 0 for Noir to 15 for Blanc.
            var index = -1;

            yield return new CyvelixColor
            {
                Index = ++index,
                Name = "Noir",
                Value = 0x000000
            };
            yield return new CyvelixColor
            {
                Index = ++index,
                Name = "Rouge",
                Value = 0x800000
            };
            yield return new CyvelixColor
            {
                Index = ++index,
                Name = "Vert",
                Value = 0x008000
            };
            yield return new CyvelixColor
            {
                Index = ++index,
                Name = "Maron",
                Value = 0x808000
            };
            yield return new CyvelixColor
            {
                Index = ++index,
                Name = "Bleu",
                Value = 0x000080
            };
            yield return new CyvelixColor
            {
                Index = ++index,
                Name = "Magenta",
                Value = 0x800080
            };
            yield return new CyvelixColor
            {
                Index = ++index,
                Name = "Cyan",
                Value = 0x008080
            };
            yield return new CyvelixColor
            {
                Index = ++index,
                Name = "Gris",
                Value = 0x808080
            };
            yield return new CyvelixColor
            {
                Index = ++index,
                Name = "Gris clair",
                Value = 0xC0C0C0
            };
            yield return new CyvelixColor
            {
                Index = ++index,
                Name = "Rouge clair",
                Value = 0xFF0000
            };
            yield return new CyvelixColor
            {
                Index = ++index,
                Name = "Vert clair",
                Value = 0x00FF00
            };
            yield return new CyvelixColor
            {
                Index = ++index,
                Name = "Jaune",
                Value = 0xFFFF00
            };
            yield return new CyvelixColor
            {
                Index = ++index,
                Name = "Bleu clair",
                Value = 0x0000FF
            };
            yield return new CyvelixColor
            {
                Index = ++index,
                Name = "Magenta clair",
                Value = 0xFF00FF
            };
            yield return new CyvelixColor
            {
                Index = ++index,
                Name = "Cyan clair",
                Value = 0x00FFFF
            };
            yield return new CyvelixColor
            {
                Index = ++index,
                Name = "Blanc",
                Value = 0xFFFFFF
            };
        }
    }
}
