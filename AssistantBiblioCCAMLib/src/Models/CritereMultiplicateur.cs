using System.Collections.Generic;

namespace AssistantBiblioCCAMLib.Models
{
    /// <summary>
    /// Relation d'une valeur d'un critère avec le multiplicateur et le numero de dents associé
    /// </summary>
    public class CritereValeurMultiplicateur
    {
        public int CritereValeur { get; set; }
        /// <summary>
        /// Nullable, so a criterion value can be listed without giving a multiplier.
        /// </summary>
        public int? ValMultiplicateur { get; set; }
        /// <summary>
        /// Has no initialiser and may be null, unlike DentsNumeros in CritereValeurRelationDent.
        /// </summary>
        public List<int> DentsNumeros { get; set; }
    }
    
    /// <summary>
    /// Relation des multiplicateur pour les valeurs des critères
    /// </summary>
    public class CritereMultiplicateur
    {
        public int CritereID { get; set; }
        public List<CritereValeurMultiplicateur> Valeurs { get; set; } = new List<CritereValeurMultiplicateur>(); 
    }
}
