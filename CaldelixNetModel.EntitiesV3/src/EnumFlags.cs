#region Using Directives

using System;

#endregion

namespace CaldelixNetModel.EntitiesV3 {
    /// <summary>
    ///   Truc exporté depuis le code natif (Natif/CALDELIX/BTtrieve.h)
    /// </summary>
    [Flags]
    public enum BtrieveKeyFlag {
        Duplicate     = 1,
        Modifiable    = 2,
        Binary        = 4,
        Nullable      = 8,
        Segmented     = 16,
        ALTCOLSEQ     = 32,
        Descending    = 64,
        /// <summary>
        /// Value 128 has no name here, so Extended_Type sits one bit above Descending.
        /// </summary>
        Extended_Type = 256,
    }

    /// <summary>
    ///   énuméré Flags de 32-bit du rdv
    /// </summary>
    [Flags]
    public enum EnumRdvFlags : int {
        /// <summary>
        /// Aucun is zero, so HasFlag(Aucun) is always true; test emptiness by comparing to Aucun.
        /// </summary>
        Aucun       = 0,
        ApresMidi   = 1 << 0,
        NonHonore   = 1 << 1,
        Arrive      = 1 << 2,
        Excuse      = 1 << 3,
        Insere      = 1 << 4,
        Modifie     = 1 << 5
    }
}
