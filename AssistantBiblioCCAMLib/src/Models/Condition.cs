using System.Collections.Generic;
namespace AssistantBiblioCCAMLib.Models

{
    /// <summary>
    /// Condition is a criteria that imply a decisional process
    /// </summary>
    public class Condition
    {
        /// <summary>
        /// Valeurs are acceptable strings if event condition is string
        /// </summary>
        public List<string> Valeurs { get; set; } = new List<string>();
        /// <summary>
        /// MinValue is the lower bound if event condition is integer
        /// </summary>
        public int? ValeurMin { get; set; }
        /// <summary>
        /// MaxValue is the upper bound if event condition is integer
        /// </summary>
        public int? ValeurMax { get; set; }
        /// <summary>
        /// ID is used to retrieve which criteria to use.
        /// Criteria are taken from AbstractCriteres faisable (assistant, road map, questions)
        /// </summary>
        public int CritereID { get; set; }
    }

}
