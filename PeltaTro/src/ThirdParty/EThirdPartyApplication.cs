/*
 * Identifies a third-party application, with UNKNOWN as the zero default.
 */
namespace PeltaTro.ThirdParty
{
    public enum EThirdPartyApplication
    {
        UNKNOWN,
        FEEDJI
    }
}
