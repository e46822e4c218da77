/*
 * Software identifiers numbered 0 to 3 in declaration order; the first is the default.
 */
namespace PeltaTro.Sauron
{
    public enum Logiciel
    {
        Cyvelix,
        CyvelixRDV,
        CyvelixTs,
        Feedji
    }
}
