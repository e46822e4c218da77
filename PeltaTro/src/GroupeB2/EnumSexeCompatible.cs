/*
 * Sex compatibility codes; Tous (0) is the default, Homme 1, Femme 2.
 */
namespace PeltaTro.GroupeB2
{
    public enum EnumSexeCompatible
    {
        Tous = 0,
        Homme = 1,
        Femme = 2
    }
}
