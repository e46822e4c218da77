using System;

namespace AssistantBiblioCCAMLib.Models
{
    /// <summary>
    /// Decision giving new information to display about a procedure
    /// </summary>
    public class Decision
    {
        /// <summary>
        /// Libelle is the updated version of procedure's libelle
        /// </summary>
        public string Libelle { get; set; } = String.Empty;
        /// <summary>
        /// Code is the updated version of procedure's CCAM codification
        /// </summary>
        public string Code { get; set; } = String.Empty;
        /// <summary>
        /// new basket to store procedure on dentitions
        /// </summary>
        public PanierDeSoin PanierDeSoin { get; set; } = PanierDeSoin.Aucun;
        /// <summary>
        /// Mark decision as a procedure made on the imagery
        /// </summary>
        public Boolean IsActeRadioBitewing { get; set; }
    }

}
