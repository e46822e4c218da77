using System.Collections.Generic;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Holds a cabinet's full, unmodified lists of procedure settings and families.
    /// </summary>
    public class ParActeContext
    {
        /// <summary>
        ///     La liste exhaustive des acte d'un cabinet (non modifié)
        /// </summary>
        public List<ActeParamV3> Actes { get; set; }

        /// <summary>
        ///     La liste exaustive des famille d'un cabinet (non modifié)
        /// </summary>
        public List<ActeFamilleV3> Familles { get; set; }

        /// <summary>
        /// True only when both lists are non-null and non-empty; an empty list counts as invalid.
        /// </summary>
        public bool IsValid => Actes != null && Actes.Count > 0
                                             && Familles != null && Familles.Count > 0;
    }
}
