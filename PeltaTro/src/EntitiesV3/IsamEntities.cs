/*
 * Codes for special-day kinds (0 to 6) and week parity; WeekType defaults to All.
 */
namespace PeltaTro.EntitiesV3
{
    public enum ESpecialDayKind
    {
        FERIE=0,
        CONGE =1,
        OUVRE_AM=2,
        OUVRE_PM=3,
        FERME_AM=4,
        FERME_PM=5,
        FERIE_OUVERT=6
    }

    public enum WeekType
    {
        All,
        Pair,
        Odd
    }
}
