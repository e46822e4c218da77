using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Bit flags that can be combined; for example ApresMidi | Arrive gives 5. Aucun is zero, so
    /// test it by equality, not with HasFlag.
    /// </summary>
    [Flags]
    public enum EnumRdvFlags
    {
        Aucun = 0,
        ApresMidi = 1,
        NonHonore = 2,
        Arrive = 4,
        Excuse = 8,
        RdvNet = 16,
        Honore = 32
    }

    /// <summary>
    /// Enum to indicate the action that was done with the RDV.
    /// </summary>
    [Flags]
    public enum AgendaActionType
    {
        /// <summary>
        /// This member is zero, so HasFlag(Hroraires) is true for every value; test it by equality.
        /// </summary>
        Hroraires = 0,
        Insert = 1,
        Modification = 1 << 1,
        Supression = 1 << 2,
        Deplacement = 1 << 3,
        SourceExterne = 1 << 4,
        WebAgenda = 1 << 5,
        Meditel = 1 << 6,
        /// <summary>
        /// Each member is a distinct bit; for example Insert | WebAgenda gives 33.
        /// </summary>
        Rdv = 1 << 7,
    };
}
