/*
 * Lists the outcomes of an INSi identity request: no match, one match or several matches.
 */
namespace PeltaTro.INSi
{
    public enum INSiIdentityRequestResult
    {
        NoMatch = 1,
        Match = 2,
        SeveralMatches = 3
    }
}
