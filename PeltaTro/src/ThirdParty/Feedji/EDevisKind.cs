/*
 * Two kinds, DPEC and ESTIMATION; DPEC is the zero default.
 */
namespace PeltaTro.ThirdParty.Feedji
{
    public enum EDevisKind
    {
        DPEC,
        ESTIMATION
    }
}
