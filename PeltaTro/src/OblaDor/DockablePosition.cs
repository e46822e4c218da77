/*
 * Wraps an EDockablePosition and turns it into French labels: a short form for menus through
 * DescribeShort, which ToString uses, and a long form for settings summaries through DescribeLong.
 */
namespace PeltaTro.OblaDor
{
    public class DockablePosition
    {
        /// <summary>
        /// With no argument the position is None, which both describers show as "Flottante".
        /// </summary>
        public DockablePosition(EDockablePosition position = EDockablePosition.None)
        {
            Position = position;
        }
        public EDockablePosition Position { get; set; }

        public override string ToString()
        {
            return DescribeShort(Position);
        }
        /// <summary>
        /// Il s'agit de la description courte utiliser dans les menus
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public static string DescribeShort(EDockablePosition position)
        {
            // Any enum value without its own case falls through to default and gets the same
            // "Flottante" label as None, so a new EDockablePosition member shows as floating here.
            switch (position)
            {
                case EDockablePosition.Left:
                    return "Gauche";
                case EDockablePosition.Right:
                    return "Droite";
                case EDockablePosition.Top:
                    return "Haut";
                case EDockablePosition.Bottom:
                    return "Bas";
                case EDockablePosition.None:
                default:
                    return "Flottante";
            }
        }
        /// <summary>
        /// Description utiliser dans les synthèses de paramètres
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public static string DescribeLong(EDockablePosition position)
        {
            // Same mapping as DescribeShort with longer wording; only the None/default label is
            // identical in both methods.
            switch (position)
            {
                case EDockablePosition.Left:
                    return "A gauche";
                case EDockablePosition.Right:
                    return "A droite";
                case EDockablePosition.Top:
                    return "En haut";
                case EDockablePosition.Bottom:
                    return "En bas";
                case EDockablePosition.None:
                default:
                    return "Flottante";
            }
        }
    }
}
