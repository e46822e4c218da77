/*
 * Lists document kinds; MUTUELLE is its only member.
 */
namespace PeltaTro.ThirdParty
{
    public enum EDocumentKind
    {
        MUTUELLE
    }
}
