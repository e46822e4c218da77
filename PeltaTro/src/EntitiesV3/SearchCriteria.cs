/*
 * Holds one search criterion: a file code, an identifier, display and bound values, and upper and
 * lower Bound objects, each mapped to a source field.
 */
using PeltaTro.Framework.Job;

namespace PeltaTro.EntitiesV3
{
    public class SearchCriteria
    {
        [CaldelixConversion("Fichier", null)]
        public ushort File { get; set; }

        [CaldelixConversion("Ident", null)]
        public int Id { get; set; }

        [CaldelixConversion("Affich", null)]
        public short Display { get; set; }

        /// <summary>
        /// In the type positions below, Bound resolves to the Bound type, not to this short
        /// property, because C# looks up only types there.
        /// </summary>
        [CaldelixConversion("Borne", null)]
        public short Bound { get; set; }

        // Borne supérieure
        [CaldelixConversion("BorneSup", null)]
        public Bound UpperBound { get; set; }

        // Borne inférieure
        [CaldelixConversion("BorneInf", null)]
        public Bound LowerBound { get; set; }
    }
}
