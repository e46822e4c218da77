using PeltaTro.Agenda.Web;
namespace PeltaTro.Agenda.Web
{
    /// <summary>
    /// Semaines à laquelle le quelque chose s'applique :
    /// Toutes, paires, impaires
    /// </summary>
    public enum WeekUsedKind
    {
        /// <summary>
        /// The ordinals 0, 1 and 2 are cast to and from the zone's WeekApplicationKind byte, so
        /// their order must not change.
        /// </summary>
        All,
        Pair,
        Odd
    }
}
