using System.Collections.Generic;

namespace AssistantBiblioCCAMLib.Models
{
    /// <summary>
    /// Relation d'une valeur d'un critère avec un ensemble de numéro de dents associés
    /// </summary>
    public class CritereValeurRelationDent
    {
        public int CritereValeur { get; set; }
        /// <summary>
        /// Initialised empty, so a new value begins with no tooth numbers attached.
        /// </summary>
        public List<int> DentsNumeros { get; set; } = new List<int>();
    }
    
    /// <summary>
    /// Relation de numéro de dents pour un critère
    /// </summary>
    public class CritereRelationDent
    {
        public int CritereID { get; set; }
        /// <summary>
        /// Starts empty; each entry links one criterion value to its tooth numbers.
        /// </summary>
        public List<CritereValeurRelationDent> Valeurs { get; set; } = new List<CritereValeurRelationDent>();
    }
}
