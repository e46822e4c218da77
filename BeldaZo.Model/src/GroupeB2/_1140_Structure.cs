using System;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// This class name has no G prefix, unlike the other group classes, so name-based lookups must
    /// use it as written.
    /// </summary>
    public class _1140_Structure : GroupeBase
    {
        /// <summary>
        /// Type de l'identification numéro structure
        /// </summary>
        [DataInGroupSV(0)]
        public string TypeIdStructure { get; set; }
        /// <summary>
        /// Numéro identifiant de la structure
        /// </summary>
        [DataInGroupSV(1)]
        public string NumeroIdStructure { get; set; }
        /// <summary>
        /// Raison sociale de la structure
        /// </summary>
        [DataInGroupSV(2)]
        public string NomStructure { get; set; }
    }
}
