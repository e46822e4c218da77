/*
 * Lists Vitale card status values; no member has the value 3.
 */
namespace PeltaTro.DMP
{
    public enum VitaleCardStatus
    {
        Error = 1,
        Changed = 2,
        NoCard = 4,
        UnknowCard = 5
    }
}
