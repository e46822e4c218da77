/*
 * Card statuses numbered 1 to 7; a zero value matches no member.
 */
namespace PeltaTro.DMP
{
    public enum CPSCardStatus
    {
        Valid = 1,
        NoCard, //2
        Unknow, //3
        Changed, //4
        Locked, //5
        Expired, //6
        Error //7
    }
}
