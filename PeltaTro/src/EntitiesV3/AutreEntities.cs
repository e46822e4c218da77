/*
 * Holds an RGB Color struct and the sixteen agenda color codes, numbered 0 to 15.
 */
namespace PeltaTro.EntitiesV3
{
    public struct Color
    {
        /// <summary>
        /// Components are plain int fields with no range check, so values outside 0 to 255 are
        /// stored as given.
        /// </summary>
        public int R;
        public int G;
        public int B;
    }

    public enum EAgendaColor
    {
        Marron = 0,
        Bleu = 1,
        Jaune = 2,
        Bleu_clair = 3,
        Cyan_clair = 4,
        Noir = 5,
        Rouge = 6,
        Vert = 7,
        Magenta = 8,
        Cyan = 9,
        Gris = 10,
        Gris_clair = 11,
        Rouge_clair = 12,
        Vert_clair = 13,
        Magenta_clair = 14,
        Blanc = 15
    }
}
