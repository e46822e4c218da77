/*
 * Group of acts: FamilleBase data plus the integer IDs of its acts, an empty list on construction.
 */
using System.Collections.Generic;

using PeltaTro.EntitiesV3;


namespace AssistantBiblioCCAMLib.Models
{
    /// <summary>
    /// Regroupement d'actes
    /// </summary>
    public class SousFamille : FamilleBase
    {
        public List<int> ActesIDs { get; set; } = new List<int>();

        public SousFamille() : base() { }
    }
}
