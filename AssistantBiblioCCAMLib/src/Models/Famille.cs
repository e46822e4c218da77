/*
 * Family of acts: FamilleBase data plus its sub-families, an empty list on construction.
 */
using System;
using System.Collections.Generic;

namespace AssistantBiblioCCAMLib.Models
{
    /// <summary>
    /// Type d'actes
    /// </summary>
    public class Famille : FamilleBase
    {
        public List<SousFamille> SousFamilles { get; set; } = new List<SousFamille>();

        public Famille() : base() { }
    }
}
