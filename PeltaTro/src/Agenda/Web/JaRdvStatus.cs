using System;

namespace PeltaTro.Agenda.Web
{
    /// <summary>
    /// Status d'un rendez-vous (ne sortent pas de cette liste)
    /// </summary>
    [Flags]
    public enum JaRdvStatus
    {
        /// <summary>
        /// Raté non justifié
        /// </summary>
        Missed = 0x1,
        /// <summary>
        /// Raté justifié
        /// </summary>
        Excused = 0x2,
        /// <summary>
        /// Arrivé à l'heure exactement ou dans le quart d'heure après
        /// </summary>
        Arrived = 0x4,
        /// <summary>
        /// Vu par 3PD - Cyvelix
        /// </summary>
        From3PD = 0x8,
        /// <summary>
        /// Rendez-vous honoré
        /// </summary>
        Honored = 0x10,
    }
}
