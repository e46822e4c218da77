/*
 * Builds the agenda colour palette as sixteen entries, each with a single-bit id, a colour enum
 * name and an integer colour value, and looks entries up by enum value or by an uppercase French
 * name. Lookups enumerate the static ColorBase sequence. AgendaCouleurActe pairs a colour with an
 * act label and a duration.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaTro.EntitiesV3
{
    [System.Diagnostics.DebuggerDisplay("Color = {Color} , Acte = {Acte} ; Durée = {Duration_minute}")]
    public class AgendaCouleurActe
    {
        public EAgendaColor Color { get; set; }
        public String Acte { get; set; }
        public int Duration_minute { get; set; }

    }


    [System.Diagnostics.DebuggerDisplay("ColorId = {ColorId} , Name = {Name}")]
    public class AgendaCouleurV3
    {
        /// <summary>
        /// With the constructor private, instances are created only inside this class, through
        /// GetColorBase.
        /// </summary>
        private AgendaCouleurV3() { }

        /// <summary>
        /// Each palette entry gets a different power of two, from 1 for Noir up to 32768 for Blanc.
        /// </summary>
        public int ColorId { get; set; }

        public EAgendaColor Name { get; set; }

        public int Color { get; set; }

        /// <summary>
        /// The field keeps the iterator object, not a list, so every enumeration of ColorBase runs
        /// GetColorBase again and yields new instances, with id starting again at 1.
        /// </summary>
        private static IEnumerable<AgendaCouleurV3> _colorBase = null;
        public static IEnumerable<AgendaCouleurV3> ColorBase => _colorBase ?? (_colorBase = GetColorBase());
        private static IEnumerable<AgendaCouleurV3> GetColorBase()
        {
            int id = 1;
            yield return new AgendaCouleurV3 { ColorId = id, Name = EAgendaColor.Noir, Color = 0 };

            // The compound shift doubles id before it is assigned, so Rouge gets 2, Vert 4, Marron
            // 8, and each later entry doubles again.
            yield return new AgendaCouleurV3 { ColorId = id<<=1, Name = EAgendaColor.Rouge, Color = 8388608 };
            yield return new AgendaCouleurV3 { ColorId = id<<=1, Name = EAgendaColor.Vert, Color = 32768 };
            yield return new AgendaCouleurV3 { ColorId = id<<=1, Name = EAgendaColor.Marron, Color = 8421376 };
            yield return new AgendaCouleurV3 { ColorId = id<<=1, Name = EAgendaColor.Bleu, Color = 128 };
            yield return new AgendaCouleurV3 { ColorId = id<<=1, Name = EAgendaColor.Magenta, Color = 8388736 };
            yield return new AgendaCouleurV3 { ColorId = id<<=1, Name = EAgendaColor.Cyan, Color = 32896 };
            yield return new AgendaCouleurV3 { ColorId = id<<=1, Name = EAgendaColor.Gris, Color = 8421504 };
            yield return new AgendaCouleurV3 { ColorId = id<<=1, Name = EAgendaColor.Gris_clair, Color = 12632256 };
            yield return new AgendaCouleurV3 { ColorId = id<<=1, Name = EAgendaColor.Rouge_clair, Color = 16711680 };
            yield return new AgendaCouleurV3 { ColorId = id<<=1, Name = EAgendaColor.Vert_clair, Color = 65280 };
            yield return new AgendaCouleurV3 { ColorId = id<<=1, Name = EAgendaColor.Jaune, Color = 16776960 };
            yield return new AgendaCouleurV3 { ColorId = id<<=1, Name = EAgendaColor.Bleu_clair, Color = 255 };
            yield return new AgendaCouleurV3 { ColorId = id<<=1, Name = EAgendaColor.Magenta_clair, Color = 16711935 };
            yield return new AgendaCouleurV3 { ColorId = id<<=1, Name = EAgendaColor.Cyan_clair, Color = 65535 };
            yield return new AgendaCouleurV3 { ColorId = id<<=1, Name = EAgendaColor.Blanc, Color = 16777215 };
        }


        /// <summary>
        /// First throws InvalidOperationException when no entry has the given name, for example an
        /// enum value not in the sixteen yielded.
        /// </summary>
        public static AgendaCouleurV3 FromColor(EAgendaColor color) => ColorBase.First(x => x.Name == color);
        /// <summary>
        /// Returns null for an unrecognised name. A null string throws on ToUpper. Matching is
        /// case-insensitive only through this uppercasing, and compound names use a space, so "gris
        /// clair" matches but "Gris_clair" does not.
        /// </summary>
        public static AgendaCouleurV3 FromColor(string color) => ColorBase.FirstOrDefault(x =>
        {
            switch (color.ToUpper())
            {
                // Both spellings select Marron.
                case "MARON":
                case "MARRON":
                    return x.Name == EAgendaColor.Marron;
                case "BLEU": return x.Name == EAgendaColor.Bleu;
                case "JAUNE": return x.Name == EAgendaColor.Jaune;
                case "BLEU CLAIR": return x.Name == EAgendaColor.Bleu_clair;
                case "CYAN CLAIR": return x.Name == EAgendaColor.Cyan_clair;
                case "NOIR": return x.Name == EAgendaColor.Noir;
                case "ROUGE": return x.Name == EAgendaColor.Rouge;
                case "VERT": return x.Name == EAgendaColor.Vert;
                case "MAGENTA": return x.Name == EAgendaColor.Magenta;
                case "CYAN": return x.Name == EAgendaColor.Cyan;
                case "GRIS": return x.Name == EAgendaColor.Gris;
                case "GRIS CLAIR":return x.Name == EAgendaColor.Gris_clair;
                case "ROUGE CLAIR": return x.Name == EAgendaColor.Rouge_clair;
                case "VERT CLAIR": return x.Name == EAgendaColor.Vert_clair;
                case "MAGENTA CLAIR": return x.Name == EAgendaColor.Magenta_clair;
                case "BLANC": return x.Name == EAgendaColor.Blanc;
                default: return false;
            }
        });
    }
}
